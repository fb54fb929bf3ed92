/*
 * Base for levels driven by a MonsterLove state machine over LevelState. Initialize(this) links
 * the machine to methods named by state, such as Playing_Enter, which run as coroutines here;
 * subclasses must supply Endgame_Enter. Awake enters Initializing, and the public methods only
 * request state changes.
 */
using System.Collections.Generic;

using MonsterLove.StateMachine;

using UnityEngine;
using UnityEngine.Events;

public abstract class BaseLevel : MonoBehaviour
{
    public UnityEvent<bool> OnPlayPauseChangedEvent = new();

    protected StateMachine<LevelState> stateMachine;

    protected abstract System.Collections.IEnumerator Endgame_Enter();

    public virtual bool IsPaused { get; protected set; }

    protected virtual void Awake()
    {
        // Set the state machine to use the driver
        stateMachine = StateMachine<LevelState>.Initialize(this);
        stateMachine.ChangeState(LevelState.Initializing);
    }

    protected virtual void ChangeState(LevelState state)
    {
        stateMachine.ChangeState(state);
    }

    public virtual void StartLevel()
    {
        stateMachine.ChangeState(LevelState.Initializing);
    }

    public virtual void PlayPause(bool value)
    {
        ChangeState(value ? LevelState.Playing : LevelState.Paused);
    }

    public virtual void EndLevel()
    {
        ChangeState(LevelState.End);
    }

    protected virtual System.Collections.IEnumerator Playing_Enter()
    {
        // The argument is a paused flag, so entering Playing sends false and entering Paused sends
        // true; PlayPause(true) therefore ends with false being sent.
        OnPlayPauseChangedEvent.Invoke(false);
        yield return null;
    }

    protected virtual System.Collections.IEnumerator Paused_Enter()
    {
        OnPlayPauseChangedEvent.Invoke(true);
        yield return null;
    }
}
