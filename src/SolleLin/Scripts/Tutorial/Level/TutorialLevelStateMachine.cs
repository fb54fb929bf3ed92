/*
 * Drives a tutorial level through its states: it initializes, shows an intro view, waits for the
 * start button, runs an optional countdown, then shows the gameplay view. Signals from the
 * injected SignalBus pause or resume play and end the level. Ending shows the endgame view. Each
 * state's work runs from its _Enter method when the state machine changes to that state. Button
 * listeners are added on entering a state and removed by their own handlers, so each click is
 * handled once.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Doozy.Runtime.UIManager;
using Doozy.Runtime.UIManager.Containers;
using I2.Loc;
using MonsterLove.StateMachine;
using UnityEngine;
using Zenject;

public class TutorialLevelStateMachine : MonoBehaviour
{
    [Space]
    [SerializeField]
    private LocalizedString endgameDescription;

    [Inject]
    private SignalBus signalBus;

    private StateMachine<LevelState> stateMachine;

    public LevelState CurrentState => stateMachine.State;
    [field: SerializeField]
    public LevelData CurrentLevelData { get; set; }

    [Inject]private EndgameView endgameView;
    [Inject]private StartgameView startgameView;
    public virtual void Awake()
    {
        // Initialize binds the methods named after each LevelState, such as Start_Enter, on this
        // component. The first ChangeState then runs Initializing_Enter.
        stateMachine = StateMachine<LevelState>.Initialize(this);
        stateMachine.ChangeState(LevelState.Initializing);
    }

    private void OnEnable()
    {
        // Subscriptions are paired with OnDisable, so a disabled level gets no play/pause or end
        // signals.
        signalBus.Subscribe<PlayPauseLevelSignal>(OnPlayPauseLevelSignal);
        signalBus.Subscribe<EndLevelSignal>(OnEndGameSignal);
    }

    private void OnDisable()
    {
        signalBus.Unsubscribe<PlayPauseLevelSignal>(OnPlayPauseLevelSignal);
        signalBus.Unsubscribe<EndLevelSignal>(OnEndGameSignal);
    }


    void OnPlayPauseLevelSignal(PlayPauseLevelSignal playRequested)
    {
        switch (CurrentState)
        {
            // Only Playing with a false request pauses, and only Paused with a true request
            // resumes. Repeated requests, and the Start state, match no case and are ignored.
            case LevelState.Playing when !playRequested:
                stateMachine.ChangeState(LevelState.Paused);
                break;
            case LevelState.Paused when playRequested:
                stateMachine.ChangeState(LevelState.Playing);
                break;
            case LevelState.End:
                Debug.LogError($"Cannot change state to {playRequested.Playing} from {CurrentState}. Level has ended");
                break;

            case LevelState.Initializing:
            case LevelState.InitializationFailed:
            case LevelState.Countdown:
                Debug.LogError($"Cannot change state to {playRequested.Playing} from {CurrentState}. Play/Pause should not be called yet");
                break;
        }
    }

    void OnEndGameSignal(EndLevelSignal endGameSignal)
    {
        OnEndGameRequested();
    }

    // Enter is called when the state is set. Useful for calling StartCoroutine.
    private IEnumerator Initializing_Enter()
    {
        Debug.Log("Initializing_Enter");
        // Waits one frame before moving on to Start.
        yield return null;
        stateMachine.ChangeState(LevelState.Start);

    }

    private IEnumerator Start_Enter()
    {
        Debug.Log("Start_Enter");

        startgameView.Set(CurrentLevelData.IntroDescription);
        startgameView.InstantShow();
        // OnStartButtonClicked removes this listener again, so only the first click moves the
        // level to Countdown.
        startgameView.StartButtonClickedEvent.AddListener(OnStartButtonClicked);


        yield return null;
    }

    private IEnumerator Countdown_Enter()
    {
        Debug.Log("Countdown_Enter");
        if (CurrentLevelData.ShowCountdown)
        {
            UIPopup countdownPopup = UIPopup.Get("CountdownPopup");
            countdownPopup.Show();

            yield return new WaitForSeconds(3.5f);
            stateMachine.ChangeState(LevelState.Playing);
        }

        // When ShowCountdown is false, the level goes straight to Playing with no delay.
        stateMachine.ChangeState(LevelState.Playing);

    }

    private void Playing_Enter()
    {
        Debug.Log("Playing_Enter");

        List<UIView> mainViews = UIView.GetViews(UIViewId.Main.Gameplay);
        // First() throws if no view is registered under the gameplay id.
        UIView mainUIView = mainViews.First();
        mainUIView.Show();
    }

    private IEnumerator End_Enter()
    {
        Debug.Log("End_Enter");

        endgameView.Show();
        endgameView.Set(endgameDescription);

        endgameView.OnNextButtonClickedEvent.AddListener(OnNextButtonClicked);
        yield return null;

    }
    private void OnEndGameRequested()
    {
        stateMachine.ChangeState(LevelState.End);
    }

    /// <summary>
    /// Unlike the direct ChangeState calls, this also fires LevelStateChangedSignal so listeners
    /// learn the new state.
    /// </summary>
    private void SwitchToState(LevelState levelState)
    {
        stateMachine.ChangeState(levelState);
        signalBus.Fire(new LevelStateChangedSignal(levelState));
        Debug.Log($"Switched to {levelState}");
    }

    private void OnStartButtonClicked()
    {
        startgameView.StartButtonClickedEvent.RemoveListener(OnStartButtonClicked);
        stateMachine.ChangeState(LevelState.Countdown);
    }

    private void OnNextButtonClicked()
    {
        Debug.Log("Next button clicked");
        // Removing the listener stops a later click from running this handler again.
        endgameView.OnNextButtonClickedEvent.RemoveListener(OnNextButtonClicked);
    }
}
