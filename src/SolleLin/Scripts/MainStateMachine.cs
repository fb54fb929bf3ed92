using Doozy.Runtime.UIManager.Containers;
using MonsterLove.StateMachine;
using UnityEngine;

public class MainStateMachine : MonoBehaviour
{
    public enum GameState
    {
        MainMenu,
        Tutorial,
        Level1,
        End
    }

    [SerializeField] private UIView mainMenuView;
    [SerializeField] private UIView tutorialView;
    [SerializeField] private UIView level1View;

    private StateMachine<GameState> fsm;

    private void Awake()
    {
        // Initialize the state machine
        fsm = StateMachine<GameState>.Initialize(this);
        fsm.ChangeState(GameState.MainMenu); // Start with MainMenu state
    }

    public void ChangeState(GameState state)
    {
        fsm.ChangeState(state);
    }

    // State: MainMenu
    public void MainMenu_Enter()
    {
        mainMenuView.Show(); // Show Main Menu screen
    }

    public void MainMenu_Exit()
    {
        mainMenuView.Hide(); // Hide Main Menu screen
    }

    // State: Tutorial
    public void Tutorial_Enter()
    {
        tutorialView.Show(); // Show Tutorial screen
    }

    public void Tutorial_Exit()
    {
        tutorialView.Hide(); // Hide Tutorial screen
    }

    // State: Level1
    public void Level1_Enter()
    {
        level1View.Show(); // Show Level1 screen
    }

    public void Level1_Exit()
    {
        level1View.Hide(); // Hide Level1 screen
    }

    // State: End
    public void End_Enter()
    {
    }
}
