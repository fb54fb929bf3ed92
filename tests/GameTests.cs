using System.IO;
using System.Linq;
using System.Reflection;
using Doozy.Runtime.UIManager.Components;
using Doozy.Runtime.UIManager.Containers;
using MonsterLove.StateMachine;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;
using Zenject;
using static TutorialScene;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests : System.IDisposable
{
    readonly StringWriter log = new();
    readonly string prefs = Path.Combine(Path.GetTempPath(), "ewaste-tests-" + System.Guid.NewGuid());

    public GameTests() => System.Console.SetOut(log);

    public void Dispose()
    {
        if (Directory.Exists(prefs)) Directory.Delete(prefs, true);
    }

    TutorialScene Scene()
    {
        var s = Load(prefs);
        Run(0.2f);
        return s;
    }

    TutorialScene Playing()
    {
        var s = Scene();
        Click(s.StartScreen.GetComponentInChildren<UIButton>());
        Run(4);
        return s;
    }

    static void Fire<T>(TutorialScene s, T signal) => ((SignalBus)s.Context.Container.Resolve(typeof(SignalBus))).Fire(signal);
    static string Text(Component c) => c.GetComponentInChildren<TextMeshProUGUI>(true).text;
    static T Private<T>(object o, string field) => (T)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
    static LevelState State(BaseLevel level) => ((StateMachine<LevelState>)typeof(BaseLevel).GetField("stateMachine", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(level)).State;

    [Fact]
    public void SceneLoadsInjectedAndShowsTheStartScreen()
    {
        var s = Scene();
        var container = s.Context.Container;
        Assert.NotSame(s.Settings, container.Resolve(typeof(AppSettings)));
        Assert.Same(s.Music, container.Resolve(typeof(AudioSource), "music"));
        Assert.Same(s.EndScreen, Private<EndgameView>(s.Flow, "endgameView"));
        Assert.Equal(LevelState.Start, s.Flow.CurrentState);
        Assert.True(s.StartScreen.GetComponent<UIView>().isVisible);
        Assert.Equal("Put the tools in place and feed the e-waste to the bin!", Text(s.StartScreen));
    }

    // Start and navigation
    [Fact]
    public void NavigationShowsEachStatesViewAndHidesTheLast()
    {
        var s = Scene();
        Assert.Equal(new[] { true, false, false }, new[] { s.MainMenuView, s.TutorialView, s.Level1View }.Select(v => v.isVisible));
        s.Navigation.ChangeState(MainStateMachine.GameState.Tutorial);
        Assert.Equal(new[] { false, true, false }, new[] { s.MainMenuView, s.TutorialView, s.Level1View }.Select(v => v.isVisible));
        s.Navigation.ChangeState(MainStateMachine.GameState.Level1);
        Assert.Equal(new[] { false, false, true }, new[] { s.MainMenuView, s.TutorialView, s.Level1View }.Select(v => v.isVisible));
    }

    [Fact]
    public void GameManagerKeepsOneInstance()
    {
        var s = Scene();
        var second = Object.Instantiate(s.GameManager);
        Run(0.1f);
        Assert.Same(s.GameManager, GameManager.Instance);
        Assert.True(second == null);
    }

    // Tutorial level flow
    [Fact]
    public void LevelFlowsFromStartThroughCountdownToEnd()
    {
        var s = Scene();
        Click(s.StartScreen.GetComponentInChildren<UIButton>());
        Assert.False(s.StartScreen.GetComponent<UIView>().isVisible);
        Assert.Equal(LevelState.Countdown, s.Flow.CurrentState);
        foreach (var (wait, text) in new[] { (0.5f, "3"), (1f, "2"), (1f, "1"), (0.7f, "GO!") })
        {
            Run(wait);
            Assert.Equal(text, Text(Find<CountdownPopup>()));
        }
        Assert.Equal(LevelState.Countdown, s.Flow.CurrentState);
        Run(0.3f);
        Assert.False(Find<CountdownPopup>());
        Assert.Equal(LevelState.Playing, s.Flow.CurrentState);
        Assert.True(s.Gameplay.isVisible);
        Fire(s, new EndLevelSignal(true));
        Run(0.2f);
        Assert.Equal(LevelState.End, s.Flow.CurrentState);
        Assert.Equal("The city is clean. Well done!", Text(s.EndScreen));
        Click(s.EndScreen.GetComponentInChildren<UIButton>());
        Assert.False(s.EndScreen.GetComponent<UIView>().isVisible);
        Assert.Contains("Next button clicked", log.ToString());
    }

    [Fact]
    public void WithoutCountdownTheLevelPlaysAtOnce()
    {
        var s = Scene();
        s.LevelData.ShowCountdown = false;
        Click(s.StartScreen.GetComponentInChildren<UIButton>());
        Assert.Equal(LevelState.Playing, s.Flow.CurrentState);
        Assert.False(Find<CountdownPopup>());
    }

    [Fact]
    public void PlayPauseIsRefusedBeforePlayAndAfterTheEnd()
    {
        var s = Scene();
        Click(s.StartScreen.GetComponentInChildren<UIButton>());
        Fire(s, new PlayPauseLevelSignal(true));
        Assert.Equal(LevelState.Countdown, s.Flow.CurrentState);
        Assert.Contains("from Countdown. Play/Pause should not be called yet", log.ToString());
        Run(4);
        Fire(s, new PlayPauseLevelSignal(true));
        Assert.Equal(LevelState.Playing, s.Flow.CurrentState);
        Fire(s, new PlayPauseLevelSignal(false));
        Assert.Equal(LevelState.Paused, s.Flow.CurrentState);
        Fire(s, new PlayPauseLevelSignal(true));
        Assert.Equal(LevelState.Playing, s.Flow.CurrentState);
        Fire(s, new EndLevelSignal(false));
        Fire(s, new PlayPauseLevelSignal(false));
        Assert.Equal(LevelState.End, s.Flow.CurrentState);
        Assert.Contains("from End. Level has ended", log.ToString());
    }

    // Special items from the side panel
    [Fact]
    public void ItemsDropOnTheTargetsThatAcceptThem()
    {
        var s = Playing();
        var items = s.SidePanel.GetComponentsInChildren<DragMeUI>();
        Assert.Equal(new[] { s.Magnet, s.Shredder }, items.Select(i => i.CurrentItem));
        s.SidePanel.SetTimer(95);
        Assert.Equal("01:35", Named("TimerText").GetComponent<TextMeshProUGUI>().text);
        bool[] on = null;
        Drag(items[1], s.DropZone.transform.position, () => on = new DragTarget[] { s.DropZone, s.MagnetSpot, s.PostSpot }.Select(t => t.InteractionEnabled).ToArray());
        Assert.Equal(new[] { true, false, false }, on);
        Assert.False(s.DropZone.InteractionEnabled);
        var dropped = Named("DroppedItem(Clone)").GetComponent<SpriteRenderer>();
        Assert.Same(s.Shredder.Icon, dropped.sprite);
        Assert.Equal(new Vector3(-5, 2), dropped.transform.position);

        Drag(items[0], s.MagnetSpot.transform.position);
        Run(0.3f);
        var spawned = Named("Magnet(Clone)");
        Assert.Equal(new Vector3(0, 2), spawned.transform.position);
        Assert.Equal(Vector3.one, spawned.transform.localScale);
        Assert.False(s.MagnetSpot.gameObject.activeSelf);

        Assert.False(s.Post.activeSelf);
        Drag(items[0], s.PostSpot.transform.position);
        Assert.True(s.Post.activeSelf);
        Assert.False(s.PostSpot.gameObject.activeSelf);
    }

    [Fact]
    public void RefusedAndMissedDragsGoBackToThePanel()
    {
        var s = Playing();
        var items = s.SidePanel.GetComponentsInChildren<DragMeUI>();
        foreach (var (item, to) in new[] { (items[0], s.DropZone.transform.position), (items[1], new Vector3(0, -1)) })
        {
            Color tint = default;
            Drag(item, to, () => tint = Find<DraggedItemUI>().GetComponent<Image>().color);
            Assert.Equal(Color.red.ToString(), tint.ToString());
            Assert.True(Find<DraggedItemUI>());
            Run(0.6f);
            Assert.False(Find<DraggedItemUI>());
            Assert.True(item.GetComponentsInChildren<Image>()[0].enabled);
        }
        Assert.Null(Named("DroppedItem(Clone)"));
        // A new drag while the missed copy is still going back
        Drag(items[1], new Vector3(0, -1));
        Drag(items[1], new Vector3(0, -1), () => Assert.False(items[1].GetComponentsInChildren<Image>()[0].enabled));
        Run(0.6f);
        Assert.False(Find<DraggedItemUI>());
    }

    [Fact]
    public void WorldCopyFollowsTheDragAndIsRemoved()
    {
        var s = Playing();
        var items = s.SidePanel.GetComponentsInChildren<DragMeUI>();
        foreach (var item in items)
        {
            GameObject copy = null;
            Drag(item, new Vector3(2, -1), () => copy = s.WorldCopy());
            Assert.Equal(item.CurrentItem.Prefab ? "Magnet(Clone)" : "DraggedSprite", copy.name);
            Assert.Equal(new Vector3(2, -1), copy.transform.position);
            Run(0.1f);
            Assert.True(item.CurrentItem.Prefab ? copy == null : !copy.activeSelf);
        }
        s.DraggedObjects.enabled = false;
        Run(0.1f);
        s.DraggedObjects.enabled = true;
        Drag(items[1], new Vector3(2, -1), () => Assert.Equal("DraggedSprite", s.WorldCopy().name));
    }

    // Waste into the bin
    [Fact]
    public void BinStacksWasteDroppedInIt()
    {
        var s = Scene();
        Drag(s.Phone, s.Bin.transform.position);
        Drag(s.Battery, s.Bin.transform.position);
        Run(0.5f);
        Assert.Equal(new[] { -200, -201, -198, -199 }, new[] { s.Phone, s.Battery }.SelectMany(w => w.GetComponentsInChildren<SpriteRenderer>().Select(r => r.sortingOrder)));
        Assert.Equal(Vector3.one * 0.2f, s.Phone.transform.localScale);
        Drag(s.Phone, new Vector3(0, 0));
        Assert.Equal(s.Bin.transform.position, s.Phone.transform.position);
    }

    [Fact]
    public void WasteBesideTheBinStaysAndShowsItsTooltip()
    {
        var s = Scene();
        Drag(s.Battery, new Vector3(3, -1));
        Run(0.5f);
        Assert.Equal(new Vector3(3, -1), s.Battery.transform.position);
        Assert.True(s.Battery.GetComponent<Draggable>().IsDraggable);
        var tooltip = s.Battery.GetComponentInChildren<UIContainer>(true);
        Hover(s.Battery, true);
        Assert.True(tooltip.isVisible);
        Assert.Equal("Dead battery", Text(tooltip));
        bool shownWhileDragged = true;
        Drag(s.Battery, new Vector3(3, 0), () => { Hover(s.Battery, true); shownWhileDragged = tooltip.isVisible; });
        Assert.False(shownWhileDragged);
        Hover(s.Battery, true);
        Hover(s.Battery, false);
        Assert.False(tooltip.isVisible);
    }

    [Fact]
    public void ColliderTakesTheSimplifiedSpriteOutline()
    {
        var s = Scene();
        var collider = s.Phone.GetComponent<PolygonCollider2D>();
        Assert.Equal(1, collider.pathCount);
        Assert.Equal(new Vector2[] { new(-0.3f, -0.5f), new(-0.3f, 0.5f), new(0.3f, 0.5f), new(0.3f, -0.5f) }, collider.GetPath(0));
        Assert.Same(s.Phone.GetComponent<TrashItem>().Data.Icon, s.Phone.GetComponent<SpriteRenderer>().sprite);
    }

    // The monster
    [Fact]
    public void MonsterEatsTheWasteItTouchesThenWanders()
    {
        var s = Load(prefs);
        var cable = s.Cable.transform.position;
        var agent = s.Monster.GetComponent<NavMeshAgent>();
        Run(0.1f);
        Assert.Equal(cable, agent.destination);
        Run(0.2f);
        Assert.Contains("Cable was touched by the monster!", log.ToString());
        Run(2);
        Assert.True(s.Cable == null);
        Assert.Equal(Vector3.one * 1.1f, s.Monster.transform.localScale);
        Assert.False(agent.isStopped);
        Assert.NotEqual(cable, agent.destination);
        // Waste that touches it while it pauses between stops, then at a journey's end
        var pauses = new System.Func<bool>[] { () => Private<bool>(s.Monster, "_hasReachedInterDestination"),
            () => Private<int>(s.Monster, "_currentPhase") >= Private<int>(s.Monster, "_numStops") };
        foreach (var (waste, paused) in new[] { s.Phone, s.Battery }.Zip(pauses))
        {
            for (int i = 0; i < 200 && !paused(); i++) Engine.Frame(0.05f);
            Assert.True(paused());
            waste.transform.position = s.Monster.transform.position + new Vector3(0.9f, 0);
            Run(3, 0.05f);
            Assert.True(waste == null);
        }
    }

    [Fact]
    public void MonsterWandersInItsConeAndFacesItsWay()
    {
        var s = Load(prefs);
        s.Cable.transform.position = new Vector3(50, 50);
        var agent = s.Monster.GetComponent<NavMeshAgent>();
        var sprite = s.Monster.GetComponent<SpriteRenderer>();
        Vector3 final = default;
        int journeys = 0;
        for (int i = 0; i < 600; i++)
        {
            Engine.Frame(0.05f);
            var picked = Private<Vector3>(s.Monster, "_finalDestination");
            if (picked != final)
            {
                var way = picked - s.Monster.transform.position;
                var heading = agent.velocity == Vector3.zero ? new Vector3(1, 0) : agent.velocity;
                Assert.InRange(way.magnitude, 0.99f, 5.01f);
                Assert.InRange(Vector3.Distance(way.normalized, heading.normalized), 0, 0.766f);
                (final, journeys) = (picked, journeys + 1);
            }
            if (agent.velocity.x != 0) Assert.Equal(agent.velocity.x < 0, sprite.flipX);
        }
        Assert.True(journeys > 2);
    }

    // Audio settings
    [Fact]
    public void AudioTakesTheSavedSettingsAndTheToggleFlipsMute()
    {
        var s = Scene();
        Assert.Equal((0.6f, 0.6f, false, false), (s.Music.volume, s.Sfx.volume, s.MuteToggle.isOn, s.Music.mute));
        PlayerPrefs.SetFloat(AppSettings.MusicVolumeKey, 0.3f);
        Click(s.MuteToggle);
        Assert.True(s.MuteToggle.isOn && s.Music.mute && s.Sfx.mute);
        s = Scene();
        Assert.Equal((0.3f, 0.6f, true, true), (s.Music.volume, s.Sfx.volume, s.MuteToggle.isOn, s.Sfx.mute));
        Assert.Contains("IsMuted\t1", File.ReadAllText(Path.Combine(prefs, "PlayerPrefs.txt")));
    }

    [Fact]
    public void ResetSettingsClearsTheVolumes()
    {
        var s = Scene();
        s.Settings.MusicVolume = 0.1f;
        s.Settings.SfxVolume = 0.2f;
        s.Settings.IsMuted = true;
        s.Settings.ResetSettings();
        Assert.Equal((0.6f, 0.6f, true), (s.Settings.MusicVolume, s.Settings.SfxVolume, s.Settings.IsMuted));
    }

    // Highlights, timer, base level
    [Fact]
    public void HoverHighlightsEveryHighlightable()
    {
        var s = Scene();
        var outline = s.Bin.GetComponentsInChildren<SpriteRenderer>()[1];
        Assert.Equal(0, outline.color.a);
        Hover(s.Bin, true);
        Hover(s.MuteToggle, true);
        Run(0.3f);
        Assert.Equal((Color.red.ToString(), 1f, Color.red.ToString()), (s.Bin.GetComponent<SpriteRenderer>().color.ToString(), outline.color.a, s.MuteToggle.GetComponent<Image>().color.ToString()));
        Hover(s.Bin, false);
        Hover(s.MuteToggle, false);
        Run(0.3f);
        Assert.Equal((Color.white.ToString(), 0f, Color.white.ToString()), (s.Bin.GetComponent<SpriteRenderer>().color.ToString(), outline.color.a, s.MuteToggle.GetComponent<Image>().color.ToString()));
    }

    [Fact]
    public void TimerCountsDownAndStopsAtZero()
    {
        var s = Scene();
        var text = s.Timer.GetComponentInChildren<TextMeshProUGUI>();
        s.Timer.StartTimer();
        Run(1);
        Assert.Equal("01:59", text.text);
        Run(121, 0.5f);
        Assert.Equal("00:00", text.text);
        Assert.Single(log.ToString().Split("\n"), l => l.Contains("Timer has ended!"));
    }

    [Fact]
    public void BaseLevelChangesStateAndReportsPause()
    {
        var s = Scene();
        Assert.All(s.Level.GetComponentsInChildren<DragTarget>(), t => Assert.False(t.InteractionEnabled || t.GetComponent<Collider2D>().enabled));
        var reported = new System.Collections.Generic.List<bool>();
        s.Level.OnPlayPauseChangedEvent.AddListener(reported.Add);
        s.Level.PlayPause(false);
        Assert.Equal(LevelState.Paused, State(s.Level));
        s.Level.PlayPause(true);
        Assert.Equal(LevelState.Playing, State(s.Level));
        Assert.Equal(new[] { true, false }, reported);
        s.Level.EndLevel();
        Assert.Equal(LevelState.End, State(s.Level));
        s.Level.StartLevel();
        Assert.Equal(LevelState.Initializing, State(s.Level));
    }
}
