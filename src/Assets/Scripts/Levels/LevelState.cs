/// <summary>
/// Names the states a level can be in, from setup to its end.
/// </summary>
public enum LevelState
{
    Initializing,
    InitializationFailed,
    Start,
    Countdown,
    Playing,
    Paused,
    End
}
