/*
 * Read-only value structs passed as signals: a drag event with its world position, item and phase,
 * a play/pause request, a level-end result, and a level state change. The play/pause and end
 * signals convert to and from bool, so a handler can test them directly and a sender can pass a
 * plain bool.
 */
using UnityEngine;
using Zenject;

public struct ItemDragSignal
{
    public enum DragState
    {
        Start,
        Drag,
        End
    }
    public ItemDragSignal(Vector3 position, SpecialItem item, DragState state)
    {
        WorldPosition = position;
        Item = item;
        State = state;
    }

    public Vector3 WorldPosition { get; private set; }
    public SpecialItem Item { get; private set; }
    public DragState State { get; private set; }
}

public struct PlayPauseLevelSignal
{
    public PlayPauseLevelSignal(bool playing)
    {
        Playing = playing;
    }

    public bool Playing { get; }

    /// <summary>
    /// Lets a handler use the signal as a bool, as in the `when !playRequested` case guards of the
    /// tutorial level switch.
    /// </summary>
    public static implicit operator bool(PlayPauseLevelSignal signal)
    {
        return signal.Playing;
    }

    public static implicit operator PlayPauseLevelSignal(bool playing)
    {
        return new PlayPauseLevelSignal(playing);
    }
}

public struct EndLevelSignal
{
    public bool Win { get; }

    public EndLevelSignal(bool win)
    {
        Win = win;
    }

    public static implicit operator bool(EndLevelSignal signal)
    {
        return signal.Win;
    }

    /// <summary>
    /// Allows building the signal from a plain bool, which becomes Win.
    /// </summary>
    public static implicit operator EndLevelSignal(bool win)
    {
        return new EndLevelSignal(win);
    }
}

public struct LevelStateChangedSignal
{
    public LevelState State { get; }

    public LevelStateChangedSignal(LevelState state)
    {
        State = state;
    }
}
