/*
 * Holds app settings as an asset, with the item icon dictionary serialized by Odin. The mute flag
 * and volumes are not kept in the asset; each access reads or writes PlayerPrefs and saves at
 * once.
 */
using System.Collections.Generic;

using Sirenix.OdinInspector;

using UnityEngine;

[CreateAssetMenu(fileName = "AppSettings", menuName = "💩 E-Waste/App Settings")]
public class AppSettings : SerializedScriptableObject
{
    public const string MusicVolumeKey = "MusicVolume";
    public const string SfxVolumeKey = "SfxVolume";

    public Dictionary<SpecialItemType, Sprite> ItemUIIcons;

    public bool IsMuted
    {
        // Stored as an int: 1 means muted, and a missing key reads as 0, which means not muted.
        get => PlayerPrefs.GetInt("IsMuted", 0) == 1;
        set
        {
            PlayerPrefs.SetInt("IsMuted", value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    public float MusicVolume
    {
        get => PlayerPrefs.GetFloat(MusicVolumeKey, 0.6f);
        set
        {
            PlayerPrefs.SetFloat(MusicVolumeKey, value);
            PlayerPrefs.Save();
        }
    }

    public float SfxVolume
    {
        get => PlayerPrefs.GetFloat(SfxVolumeKey, 0.6f);
        set
        {
            PlayerPrefs.SetFloat(SfxVolumeKey, value);
            PlayerPrefs.Save();
        }
    }

    public void ResetSettings()
    {
        // Deleting the keys makes both volume getters fall back to 0.6.
        PlayerPrefs.DeleteKey(MusicVolumeKey);
        PlayerPrefs.DeleteKey(SfxVolumeKey);
        PlayerPrefs.Save();
    }
}
