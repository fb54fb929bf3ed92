/*
 * At Start, applies the stored volume and mute settings to the injected music and sfx sources and
 * sets the mute toggle to match. It then listens for the toggle's clicks until it is destroyed.
 */
using Doozy.Runtime.UIManager.Components;

using UnityEngine;

using Zenject;

public class AudioManagerUI : MonoBehaviour
{
    [SerializeField] private UIToggle muteButton;

    [Inject(Id = "music")] private AudioSource musicSource;
    [Inject(Id = "sfx")] private AudioSource sfxSource;

    [Inject] private AppSettings appSettings;

    void Start()
    {
        musicSource.volume = appSettings.MusicVolume;
        sfxSource.volume = appSettings.SfxVolume;
        musicSource.mute = sfxSource.mute = appSettings.IsMuted;

        muteButton.isOn = appSettings.IsMuted;
        muteButton.onClickEvent.AddListener(OnMuteClick);
    }

    private void OnDestroy()
    {
        muteButton.onClickEvent.RemoveListener(OnMuteClick);
    }

    void OnMuteClick()
    {
        // The persisted flag flips first and is then read back, so both sources follow what was
        // saved.
        appSettings.IsMuted = !appSettings.IsMuted;
        musicSource.mute = sfxSource.mute = appSettings.IsMuted;
    }
}
