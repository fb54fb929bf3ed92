/*
 * Per-level asset that sets whether a countdown and intro text are shown at startup, and holds the
 * localized win and lose texts.
 */
using I2.Loc;

using UnityEngine;

[CreateAssetMenu(fileName = "LevelData", menuName = "💩 E-Waste/Level Data")]
public class LevelData : ScriptableObject
{
    [Header("Startup")]
    public bool ShowCountdown;
    public bool ShowIntroDescription = false;
    public LocalizedString IntroDescription;

    [Header("Endgame")]
    public LocalizedString EndgameWinDescription;
    public LocalizedString EndgameLoseDescription;
}
