// The start: loads the tutorial scene and plays it as a user would, printing what happens.
using System;
using System.Linq;
using Doozy.Runtime.UIManager.Components;
using Doozy.Runtime.UIManager.Containers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using static TutorialScene;
using Object = UnityEngine.Object;

// Resolved from the scene context's container once Load has returned, so every Fire below goes
// through that container's SignalBus.
var s = Load();
var bus = (SignalBus)s.Context.Container.Resolve(typeof(SignalBus));
void Say(string text) => Console.WriteLine("> " + text);
// Reads the first TextMeshProUGUI under c, including inactive children because of the true
// argument; it throws when there is none.
string Text(Component c) => c.GetComponentInChildren<TextMeshProUGUI>(true).text;
string Shown(params UIView[] views) => string.Join(", ", views.Select(v => $"{v.name} {(v.isVisible ? "shown" : "hidden")}"));
// Two frames of 0.1 s (0.2 / 0.1 rounded), so every enabled behaviour has had Start and one update
// before anything is read.
Run(0.2f);

Say("== Start and navigation");
Say($"state MainMenu: {Shown(s.MainMenuView, s.TutorialView, s.Level1View)}");
foreach (var state in new[] { MainStateMachine.GameState.Tutorial, MainStateMachine.GameState.Level1 })
{
    s.Navigation.ChangeState(state);
    Say($"state {state}: {Shown(s.MainMenuView, s.TutorialView, s.Level1View)}");
}
// A second copy of the GameManager object. After one frame, Unity's == reports it as null if it
// was destroyed, since Engine carries out destruction at the end of a frame.
var second = Object.Instantiate(s.GameManager);
Run(0.1f);
Say($"GameManager.Instance is {GameManager.Instance.name}; a second GameManager is destroyed: {second == null}");

Say("== Tutorial level flow");
Say($"level {s.Flow.CurrentState}; {Shown(s.StartScreen.GetComponent<UIView>())}: \"{Text(s.StartScreen)}\"");
bus.Fire(new PlayPauseLevelSignal(true));
Click(s.StartScreen.GetComponentInChildren<UIButton>());
Say($"start clicked: level {s.Flow.CurrentState}");
string last = null;
// Forty frames of 0.1 s watch the countdown for 4 seconds. A line is printed only when the popup
// text changes, and Find gives null while no popup is active.
for (int i = 0; i < 40; i++)
{
    Run(0.1f);
    var popup = Find<CountdownPopup>();
    var text = popup ? Text(popup) : "(popup hidden)";
    // The interpolation also stores the new text in last, so the next pass compares against it.
    if (text != last) Say($"t={Time.time:F1}s countdown: {last = text}");
}
Say($"level {s.Flow.CurrentState}; {Shown(s.Gameplay)}");
bus.Fire(new PlayPauseLevelSignal(false));
Say($"pause: level {s.Flow.CurrentState}");
bus.Fire(new PlayPauseLevelSignal(true));
Say($"resume: level {s.Flow.CurrentState}");

Say("== Special items from the side panel");
var items = s.SidePanel.GetComponentsInChildren<DragMeUI>();
Say("side panel lists: " + string.Join(", ", items.Select(i => i.CurrentItem.InternalName)));
s.SidePanel.SetTimer(95);
Say($"side panel timer shows {Named("TimerText").GetComponent<TextMeshProUGUI>().text}");
// Drags a side-panel item with TutorialScene.Drag and reports while it is still held: the targets
// with interaction on, the dragged copy's tint (green below 0.5 is read as blocked) and the world
// copy. After the release it waits six frames before checking what is left.
void DragItem(DragMeUI item, Vector3 to, string where)
{
    Drag(item, to, () => Say($"dragging {item.CurrentItem.InternalName} {where}: targets on: "
        + string.Join(", ", s.Level.GetComponentsInChildren<DragTarget>().Where(t => t.InteractionEnabled).Select(t => t.name))
        + $"; the copy shows {(Find<DraggedItemUI>().GetComponent<Image>().color.g < 0.5f ? "blocked" : "droppable")}"
        + $"; world copy {s.WorldCopy().name} at {s.WorldCopy().transform.position}"));
    Run(0.6f);
    var copy = s.WorldCopy();
    // Index 0 is the DragMe's Icon child, the first Image created under it in TutorialScene.
    Say($"released: dragged copy gone: {!Find<DraggedItemUI>()}, icon back: {item.GetComponentsInChildren<Image>()[0].enabled}, "
        + $"world copy {(copy == null ? "removed" : copy.activeSelf ? "still shown" : "hidden")}");
}
// DropZone was built to accept only Shredder, and both circles only Magnet, so which of items[0]
// and items[1] is which decides the outcome of each drag below.
DragItem(items[1], s.DropZone.transform.position, "onto DropZone");
var dropped = Named("DroppedItem(Clone)").GetComponent<SpriteRenderer>();
Say($"DropZone spawned {dropped.name} showing {dropped.sprite.name} at {dropped.transform.position}");
DragItem(items[0], s.MagnetSpot.transform.position, "onto MagnetSpot");
Say($"MagnetSpot spawned {Named("Magnet(Clone)").name} at {Named("Magnet(Clone)").transform.position}; MagnetSpot still there: {s.MagnetSpot.gameObject.activeSelf}");
DragItem(items[0], s.PostSpot.transform.position, "onto PostSpot");
Say($"PostSpot activated {s.Post.name}: {s.Post.activeSelf}; PostSpot still there: {s.PostSpot.gameObject.activeSelf}");
DragItem(items[0], s.DropZone.transform.position, "over DropZone, which refuses it");
DragItem(items[1], new Vector3(0, -1), "onto nothing");
Hover(s.DropZone, true);
Run(0.5f);
// DropZone's own object has no SpriteRenderer, so [0] is its Area child.
Say($"hovering DropZone: its area is {s.DropZone.GetComponentsInChildren<SpriteRenderer>()[0].color}");
Hover(s.DropZone, false);

Say("== Waste into the bin");
Drag(s.Phone, s.Bin.transform.position);
Run(0.5f);
var phone = s.Phone.GetComponent<TrashItem>();
// Index 0 is the phone's own renderer and index 1 its Outline child, as Trash builds them.
Say($"Phone in the bin: sorting {phone.GetComponent<SpriteRenderer>().sortingOrder}/{phone.GetComponentsInChildren<SpriteRenderer>()[1].sortingOrder}, "
    + $"scale {s.Phone.transform.localScale}, draggable: {s.Phone.GetComponent<Draggable>().IsDraggable}");
Say($"Phone's collider, shaped from its sprite: {string.Join(" ", s.Phone.GetComponent<PolygonCollider2D>().GetPath(0))}");
Drag(s.Battery, new Vector3(3, -1));
Say($"Battery dropped beside the bin stays at {s.Battery.transform.position}, draggable: {s.Battery.GetComponent<Draggable>().IsDraggable}");
Hover(s.Battery, true);
var tooltip = s.Battery.GetComponentInChildren<UIContainer>(true);
Say($"hovering Battery: tooltip {(tooltip.isVisible ? "shown" : "hidden")}: \"{Text(tooltip)}\"");
Drag(s.Battery, new Vector3(3, 0), () => Say($"dragging Battery: tooltip {(tooltip.isVisible ? "shown" : "hidden")}"));
Hover(s.Battery, false);

Say("== The monster");
// Both checks rely on Unity's destroyed-object equality. Nothing in this script moves Cable or the
// monster, so this shows what the frames run so far did with them.
Say($"Cable eaten: {s.Cable == null}; monster scale {s.Monster.transform.localScale}, "
    + $"walking to {s.Monster.GetComponent<UnityEngine.AI.NavMeshAgent>().destination}, facing {(s.Monster.GetComponent<SpriteRenderer>().flipX ? "left" : "right")}");

Say("== Audio settings");
Say($"saved at start: music {s.Music.volume}, sfx {s.Sfx.volume}, muted {s.MuteToggle.isOn} (sources muted: {s.Music.mute}/{s.Sfx.mute})");
Click(s.MuteToggle);
// Load() left Application.persistentDataPath as it was, so anything saved lands in the default
// folder rather than in a test folder.
Say($"mute clicked: toggle {s.MuteToggle.isOn}, saved {s.Settings.IsMuted}, sources muted: {s.Music.mute}/{s.Sfx.mute}; run again to see it kept");

Say("== Highlights, timer, base level");
Hover(s.Bin, true);
Hover(s.MuteToggle, true);
Run(0.3f);
Say($"hovering the bin: tint {s.Bin.GetComponent<SpriteRenderer>().color}, outline alpha {s.Bin.GetComponentsInChildren<SpriteRenderer>()[1].color.a:F1}; "
    + $"hovering the mute toggle: tint {s.MuteToggle.GetComponent<Image>().color}");
Hover(s.Bin, false);
Hover(s.MuteToggle, false);
Run(0.3f);
Say($"left: bin {s.Bin.GetComponent<SpriteRenderer>().color}, outline alpha {s.Bin.GetComponentsInChildren<SpriteRenderer>()[1].color.a:F1}, toggle {s.MuteToggle.GetComponent<Image>().color}");
// Run(1) is 10 frames of 0.1 s, followed by 120 and then 122 frames of 0.5 s, so the last reading
// comes 122 s after the timer started.
s.Timer.StartTimer();
var timerText = s.Timer.GetComponentInChildren<TextMeshProUGUI>();
Run(1);
Say($"timer started: {timerText.text}");
Run(60, 0.5f);
Say($"a minute later: {timerText.text}");
Run(61, 0.5f);
Say($"run out: {timerText.text}");
// The listener is added before the PlayPause calls, so it is in place for the calls that follow.
s.Level.OnPlayPauseChangedEvent.AddListener(paused => Say($"TutorialLevel reports paused: {paused}"));
s.Level.PlayPause(false);
s.Level.PlayPause(true);
s.Level.EndLevel();

Say("== End of the level");
bus.Fire(new EndLevelSignal(true));
Run(0.2f);
Say($"level {s.Flow.CurrentState}; {Shown(s.EndScreen.GetComponent<UIView>())}: \"{Text(s.EndScreen)}\"");
bus.Fire(new PlayPauseLevelSignal(true));
Click(s.EndScreen.GetComponentInChildren<UIButton>());
Say($"Next clicked: {Shown(s.EndScreen.GetComponent<UIView>())}");
