/*
 * Registers the scene's dependencies with Zenject: the signal bus and four signal types, the end
 * and start views found in the hierarchy, app settings, and the music and sfx audio sources.
 */
using Doozy.Runtime.UIManager;

using Shapes;

using UnityEngine;
using UnityEngine.EventSystems;

using Zenject;

using static ItemDragSignal;

public class MainInstaller : MonoInstaller
{
    [SerializeField] private AppSettings appSettings;
    [SerializeField] private AudioSource musicSource;
    [SerializeField] private AudioSource sfxSource;
    public override void InstallBindings()
    {
        // The signal bus must be installed before signals are declared on it.
        SignalBusInstaller.Install(Container);
        Container.DeclareSignal<ItemDragSignal>();
        Container.DeclareSignal<PlayPauseLevelSignal>();
        Container.DeclareSignal<EndLevelSignal>();
        Container.DeclareSignal<LevelStateChangedSignal>();

        Container.Bind<EndgameView>().FromComponentInHierarchy(true).AsSingle();
        Container.Bind<StartgameView>().FromComponentInHierarchy(true).AsSingle();

        // Binds a runtime copy, so changes made while playing do not alter the settings asset
        // itself.
        Container.Bind<AppSettings>().FromInstance(Instantiate(appSettings)).AsSingle();
        Container.Bind<AudioSource>().WithId("music").FromInstance(musicSource).AsSingle();
        Container.Bind<AudioSource>().WithId("sfx").FromInstance(sfxSource).AsSingle();
    }
}
