// Does Unity's part for the tutorial scene: builds it in code as the scene file and its prefabs
// and assets would (serialized values included, blank placeholder art), loads it, and plays the
// user's side (pointer, clicks, drags, frames) the way Unity's EventSystem and player loop do.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Doozy.Runtime.UIManager.Components;
using Doozy.Runtime.UIManager.Containers;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;
using Object = UnityEngine.Object;

/// <summary>
/// Load makes one of these. Build creates every object and asset, and the public fields keep the
/// ones the example and tests read or act on. The static helpers supply the pointer, clicks and
/// frames a player would give.
/// </summary>
public class TutorialScene
{
    /// <summary>
    /// Layer numbers for drag targets and the bin. Masks are built from them as 1 &lt;&lt; layer,
    /// which gives 64 for targets and 128 for the bin.
    /// </summary>
    public const int TargetLayer = 6, BinLayer = 7;

    public LevelData LevelData;
    public AppSettings Settings;
    public SpecialItem Magnet, Shredder;
    public SceneContext Context;
    public MainStateMachine Navigation;
    public GameManager GameManager;
    public UIView MainMenuView, TutorialView, Level1View, Gameplay;
    public TutorialLevelStateMachine Flow;
    public StartgameView StartScreen;
    public EndgameView EndScreen;
    public TutorialLevel Level;
    public DragTargetArea DropZone;
    public DragTargetCircle MagnetSpot, PostSpot;
    public GameObject Post;
    public TutorialSidePanelView SidePanel;
    public DraggedObjectManager DraggedObjects;
    public TutorialGarbageBin Bin;
    public Waste Phone, Battery, Cable;
    public MonsterAI Monster;
    public AudioSource Music, Sfx;
    public AudioManagerUI Audio;
    public UIToggle MuteToggle;
    public Timer Timer;

    // A fresh scene; settings are kept in prefsFolder (the player's own folder when null).
    public static TutorialScene Load(string prefsFolder = null)
    {
        // Reset comes first so the objects, coroutines and tweens of an earlier scene are gone.
        // While Engine is not loaded, components added during Build get no Awake or OnEnable;
        // Engine.Load sends those afterwards, in script execution order, once every serialized
        // field is set.
        Engine.Reset();
        // A fixed seed makes any use of UnityEngine.Random repeat from run to run.
        UnityEngine.Random.InitState(7);
        Screen.SetResolution(1920, 1080, false);
        if (prefsFolder != null) Application.persistentDataPath = prefsFolder;
        var scene = new TutorialScene();
        scene.Build();
        Engine.Load();
        return scene;
    }

    void Build()
    {
        // Assets
        LocalizationManager.Terms["Tutorial/Intro"] = "Put the tools in place and feed the e-waste to the bin!";
        LocalizationManager.Terms["Tutorial/End"] = "The city is clean. Well done!";
        LocalizationManager.Terms["Trash/Phone"] = "Old phone";
        LocalizationManager.Terms["Trash/Battery"] = "Dead battery";
        LocalizationManager.Terms["Trash/Cable"] = "Tangled cable";
        // Fields are set by name through Set, as a scene file would set them; a name with no
        // matching field throws MissingFieldException.
        LevelData = Asset<LevelData>(("ShowCountdown", true), ("IntroDescription", new LocalizedString("Tutorial/Intro")));
        Settings = Asset<AppSettings>();
        // The magnet prefab is a sprite with a 1 x 1 box, and Prefab takes it out of the frame
        // loop and out of searches. Shredder is given no Prefab field.
        var magnetPrefab = Prefab(Sprite(Obj("Magnet"), "magnet"));
        Box(magnetPrefab.gameObject, 1, 1);
        Magnet = Asset<SpecialItem>(("ItemType", SpecialItemType.Magnet), ("Icon", new Sprite("magnet")), ("IconOutline", new Sprite("magnet-outline")),
            ("Prefab", magnetPrefab.gameObject), ("InternalName", "magnet"));
        Shredder = Asset<SpecialItem>(("ItemType", SpecialItemType.Shredder), ("Icon", new Sprite("shredder")), ("IconOutline", new Sprite("shredder-outline")),
            ("InternalName", "shredder"));

        // Prefabs
        var copy = Obj("DraggedItem", null, default, true, typeof(RectTransform));
        var copyImage = Add<UITintHighlight>(copy).GetComponent<Image>();
        var draggedItemPrefab = Prefab(Add<DraggedItemUI>(copy, ("icon", copyImage), ("dropBlockedHighlight", copy.GetComponent<UITintHighlight>())));
        var dragMe = Obj("DragMe", null, default, true, typeof(RectTransform));
        // Icon is created before Outline, so it is the first Image under a DragMe.
        var dragMePrefab = Prefab(Add<DragMeUI>(dragMe, ("icon", UI<Image>("Icon", dragMe.transform)), ("outline", UI<Image>("Outline", dragMe.transform)),
            ("draggedObjectPrefab", draggedItemPrefab), ("raycastLayerMask", (LayerMask)(1 << TargetLayer))));
        // The popup is only registered in UIPopup.Database under its name and marked as a prefab;
        // it is not placed in the scene here.
        var popup = Obj("CountdownPopup", null, default, true, typeof(RectTransform));
        Add<CountdownPopup>(popup, ("countdownText", UI<TextMeshProUGUI>("Text", popup.transform)));
        UIPopup.Database["CountdownPopup"] = Prefab(popup.GetComponent<UIPopup>());
        var droppedItemPrefab = Prefab(Sprite(Obj("DroppedItem"), null));

        // Scene
        Add<Camera>(Obj("Main Camera", null, new Vector3(0, 0, -10)));
        Music = Add<AudioSource>(Obj("Music"));
        Sfx = Add<AudioSource>(Obj("Sfx"));
        var installer = Add<MainInstaller>(Obj("MainInstaller"), ("appSettings", Settings), ("musicSource", Music), ("sfxSource", Sfx));
        // The SceneContext gets the installer through its Installers list, and the installer holds
        // the settings asset and both audio sources.
        Context = Add<SceneContext>(Obj("SceneContext"), ("Installers", new List<MonoInstaller> { installer }));
        GameManager = Add<GameManager>(Obj("GameManager"));

        var canvas = Obj("Canvas", null, default, true, typeof(RectTransform)).transform;
        MainMenuView = View("MainMenuView", canvas);
        MainMenuView.gameObject.AddComponent<MainMenuView>();
        TutorialView = View("TutorialView", canvas);
        Level1View = View("Level1View", canvas);
        Navigation = Add<MainStateMachine>(Obj("MainStateMachine"), ("mainMenuView", MainMenuView), ("tutorialView", TutorialView), ("level1View", Level1View));

        var start = View("StartScreen", canvas);
        StartScreen = Add<StartgameView>(start.gameObject, ("text", UI<TextMeshProUGUI>("Text", start.transform)),
            ("startButton", UI<UIButton>("StartButton", start.transform)), ("uiView", start));
        var end = View("EndScreen", canvas);
        EndScreen = Add<EndgameView>(end.gameObject, ("uIView", end), ("text", UI<TextMeshProUGUI>("Text", end.transform)),
            ("nextButton", UI<UIButton>("NextButton", end.transform)));
        // The category and name match UIViewId.Main.Gameplay.
        Gameplay = View("Gameplay", canvas, ("ViewCategory", "Main"), ("ViewName", "Gameplay"));
        var panel = Obj("SidePanel", Gameplay.transform, new Vector3(8, 0), true, typeof(RectTransform));
        // currentItems lists Magnet first, then Shredder.
        SidePanel = Add<TutorialSidePanelView>(panel, ("uIView", Gameplay), ("currentItems", new List<SpecialItem> { Magnet, Shredder }),
            ("listParent", Obj("List", panel.transform, default, true, typeof(RectTransform)).transform), ("itemPrefab", dragMePrefab),
            ("timerText", UI<TextMeshProUGUI>("TimerText", panel.transform)));
        var settings = Obj("Settings", canvas, default, true, typeof(RectTransform));
        MuteToggle = UI<UIToggle>("MuteToggle", settings.transform);
        Add<UITintHighlight>(MuteToggle.gameObject);
        Add<HighlightOnHover>(MuteToggle.gameObject);
        Audio = Add<AudioManagerUI>(settings, ("muteButton", MuteToggle));
        Timer = Add<Timer>(Obj("Timer", canvas, default, true, typeof(RectTransform)));
        // Set runs after Add because the text object is created under Timer's own transform, which
        // exists only once Timer has been added.
        Set(Timer, "timerText", UI<TextMeshProUGUI>("Text", Timer.transform));

        Flow = Add<TutorialLevelStateMachine>(Obj("TutorialLevelStateMachine"), ("endgameDescription", new LocalizedString("Tutorial/End")),
            ("CurrentLevelData", LevelData));
        var level = Obj("TutorialLevel");
        var dropZone = Target("DropZone", level.transform, new Vector3(-5, 2));
        // DropZone accepts only Shredder items. Its Area sprite is a child placed at the zone's
        // own position, (-5, 2).
        DropZone = Add<DragTargetArea>(dropZone, ("AcceptsItems", new List<SpecialItemType> { SpecialItemType.Shredder }), ("hoverArea", dropZone.GetComponent<Collider2D>()),
            ("area", Sprite(Obj("Area", dropZone.transform, new Vector3(-5, 2)), "area")), ("itemPrefab", droppedItemPrefab));
        // MagnetSpot is given SpawnItemPrefab and nothing to activate. PostSpot is given
        // ActivateObject with Post, which is built without a parent at (4, 3.5).
        MagnetSpot = Circle("MagnetSpot", level.transform, new Vector3(0, 2), DragTargetCircle.DropBehaviour.SpawnItemPrefab, null);
        Post = Obj("Post", null, new Vector3(4, 3.5f));
        PostSpot = Circle("PostSpot", level.transform, new Vector3(4, 2), DragTargetCircle.DropBehaviour.ActivateObject, Post);
        Level = Add<TutorialLevel>(level, ("raycastLayerMask", (LayerMask)(1 << TargetLayer)));
        var dragged = Obj("DraggedObjectManager");
        // The DraggedSprite child starts inactive and carries a 1 x 1 box.
        var draggedSprite = Sprite(Obj("DraggedSprite", dragged.transform, default, false), "dragged");
        Box(draggedSprite.gameObject, 1, 1);
        // TutorialLevel, DraggedObjectManager and the DragMe prefab all raycast against
        // TargetLayer only, the layer every drag target is on.
        DraggedObjects = Add<DraggedObjectManager>(dragged, ("raycastLayerMask", (LayerMask)(1 << TargetLayer)));

        // The bin sits on BinLayer with a 2 x 2 box centred at (6, -3), and each Waste's
        // garbageBinLayer mask selects that layer.
        var bin = Obj("GarbageBin", null, new Vector3(6, -3));
        bin.layer = BinLayer;
        Box(bin, 2, 2);
        var binSprite = Sprite(bin, "bin");
        Add<TintHighlight>(bin, ("spriteRenderers", new List<SpriteRenderer> { binSprite }));
        Add<OutlineHighlight>(bin, ("spriteRenderer", Sprite(Obj("Outline", bin.transform, new Vector3(6, -3)), "bin-outline")));
        Add<HighlightOnHover>(bin);
        Bin = Add<TutorialGarbageBin>(bin);
        var phoneSprite = new Sprite("phone");
        // The phone's sprite carries one five-point physics shape; the other trash sprites have
        // none.
        phoneSprite.OverridePhysicsShape(new[] { new[] { new Vector2(-0.3f, -0.5f), new(-0.31f, 0), new(-0.3f, 0.5f), new(0.3f, 0.5f), new(0.3f, -0.5f) } });
        Phone = Trash("Phone", new Vector3(-6, -3), phoneSprite, "Trash/Phone");
        Battery = Trash("Battery", new Vector3(-3, -3), new Sprite("battery"), "Trash/Battery");
        // Cable starts 0.6 units to the right of the monster at (0, -8), away from the other
        // waste.
        Cable = Trash("Cable", new Vector3(0.6f, -8), new Sprite("cable"), "Trash/Cable");

        var monster = Obj("Monster", null, new Vector3(0, -8));
        Sprite(monster, "monster");
        Box(monster, 1, 1).isTrigger = true;
        monster.AddComponent<NavMeshAgent>();
        Monster = Add<MonsterAI>(monster);
        Add<MonsterEatingBehaviour>(monster);
    }

    /// <summary>
    /// A drag target is an object on TargetLayer with a 2 x 2 box; Circle and DropZone use that
    /// collider as hoverArea.
    /// </summary>
    static GameObject Target(string name, Transform parent, Vector3 position)
    {
        var go = Obj(name, parent, position);
        go.layer = TargetLayer;
        Box(go, 2, 2);
        return go;
    }

    /// <summary>
    /// Both circles accept only Magnet, and their outline and icon are children placed at the
    /// circle's position.
    /// </summary>
    DragTargetCircle Circle(string name, Transform parent, Vector3 position, DragTargetCircle.DropBehaviour behaviour, GameObject toActivate)
    {
        var go = Target(name, parent, position);
        return Add<DragTargetCircle>(go, ("AcceptsItems", new List<SpecialItemType> { SpecialItemType.Magnet }), ("hoverArea", go.GetComponent<Collider2D>()),
            ("Behaviour", behaviour), ("ObjectToActivate", toActivate), ("outline", Sprite(Obj("Outline", go.transform, position), "circle")),
            ("icon", Sprite(Obj("Icon", go.transform, position), "magnet")));
    }

    /// <summary>
    /// Builds one piece of waste: a TrashData asset named after the object, and a PolygonCollider2D
    /// with no path set. It also adds the object's own SpriteRenderer, with no sprite, as icon,
    /// plus an Outline child, an inactive Tooltip view with a label, and Draggable before Waste.
    /// </summary>
    Waste Trash(string name, Vector3 position, Sprite icon, string title)
    {
        var go = Obj(name, null, position);
        var data = Asset<TrashData>(("Icon", icon), ("Title", new LocalizedString(title)), ("InternalName", name));
        go.AddComponent<PolygonCollider2D>();
        Add<TrashItem>(go, ("icon", Sprite(go, null)), ("outline", Sprite(Obj("Outline", go.transform, position), null)), ("currentItem", data));
        var tooltip = View("Tooltip", go.transform);
        Add<TrashTooltip>(go, ("uiContainer", tooltip), ("tooltipLabel", tooltip.gameObject.AddComponent<TextMeshProUGUI>()));
        go.AddComponent<Draggable>();
        return Add<Waste>(go, ("garbageBinLayer", (LayerMask)(1 << BinLayer)));
    }

    /// <summary>
    /// Views are created inactive and placed at the parent's position.
    /// </summary>
    static UIView View(string name, Transform parent, params (string, object)[] values) =>
        Add<UIView>(Obj(name, parent, parent.position, false, typeof(RectTransform)), values);

    /// <summary>
    /// An active UI child with a RectTransform, placed at the parent's position.
    /// </summary>
    static T UI<T>(string name, Transform parent) where T : Component => Add<T>(Obj(name, parent, parent.position, true, typeof(RectTransform)));

    /// <summary>
    /// A null name leaves the renderer without a sprite.
    /// </summary>
    static SpriteRenderer Sprite(GameObject go, string sprite) => Add<SpriteRenderer>(go, ("sprite", sprite == null ? null : new Sprite(sprite)));

    /// <summary>
    /// One closed path around the object's centre, with the corners in order; for example, Box(go,
    /// 2, 2) gives (-1, -1), (-1, 1), (1, 1), (1, -1).
    /// </summary>
    static PolygonCollider2D Box(GameObject go, float width, float height)
    {
        var box = go.AddComponent<PolygonCollider2D>();
        box.pathCount = 1;
        box.SetPath(0, new[] { new Vector2(-width / 2, -height / 2), new(-width / 2, height / 2), new(width / 2, height / 2), new(width / 2, -height / 2) });
        return box;
    }

    /// <summary>
    /// The parent is set before the position, so position is always a world position whatever the
    /// parent is.
    /// </summary>
    static GameObject Obj(string name, Transform parent = null, Vector3 position = default, bool active = true, params Type[] components)
    {
        var go = new GameObject(name, components);
        go.transform.SetParent(parent);
        go.transform.position = position;
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Returns root itself, so a prefab can be built and marked in one expression.
    /// </summary>
    static T Prefab<T>(T root) where T : Component
    {
        Engine.Asset(root.gameObject);
        return root;
    }

    static T Asset<T>(params (string, object)[] values) where T : ScriptableObject => Assign(ScriptableObject.CreateInstance<T>(), values);
    static T Add<T>(GameObject go, params (string, object)[] values) where T : Component => Assign(go.AddComponent<T>(), values);

    /// <summary>
    /// Values are set in the order given, so a later entry for the same field wins.
    /// </summary>
    static T Assign<T>(T target, (string field, object value)[] values)
    {
        foreach (var (field, value) in values) Set(target, field, value);
        return target;
    }

    // Sets a serialized field (public, [SerializeField] or [field: SerializeField]) as a scene file does.
    public static void Set(object target, string field, object value)
    {
        // DeclaredOnly makes each pass of the loop look at one class, so private fields of base
        // classes are found too. An auto-property is reached through its <Name>k__BackingField
        // field.
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (var t = target.GetType(); t != null; t = t.BaseType)
            if ((t.GetField(field, flags) ?? t.GetField($"<{field}>k__BackingField", flags)) is { } f)
            {
                f.SetValue(target, value);
                return;
            }
        // No class in the chain has the field, so a misspelled name fails here instead of leaving
        // a default value.
        throw new MissingFieldException(target.GetType().Name, field);
    }

    // The user's side: time passing, the pointer, and the events the EventSystem sends.
    public static void Run(float seconds, float deltaTime = 0.1f)
    {
        // The frame count is seconds / deltaTime, rounded and recomputed each pass. Run(0.3f) is 3
        // frames and Run(61, 0.5f) is 122; a duration well under half a step runs no frame.
        for (int i = 0; i < Math.Round(seconds / deltaTime); i++) Engine.Frame(deltaTime);
    }

    /// <summary>
    /// This only sets the mouse position; no pointer event is sent.
    /// </summary>
    public static void Pointer(Vector3 world) => Input.mousePosition = Camera.main.WorldToScreenPoint(world);

    static void Send<T>(Component target, Action<T> call)
    {
        // Every component of the target that implements T is called; when there is none, nothing
        // happens.
        foreach (var handler in target.GetComponents<T>()) call(handler);
    }

    /// <summary>
    /// Each call gets a new, empty PointerEventData.
    /// </summary>
    public static void Click(Component target) => Send<IPointerClickHandler>(target, h => h.OnPointerClick(new PointerEventData()));

    public static void Hover(Component target, bool enter)
    {
        if (enter) Send<IPointerEnterHandler>(target, h => h.OnPointerEnter(new PointerEventData()));
        else Send<IPointerExitHandler>(target, h => h.OnPointerExit(new PointerEventData()));
    }

    // Presses on the target, drags the pointer to a world position in five frames, holds it there
    // for three more, then lets go; whileHeld runs before the release.
    public static void Drag(Component target, Vector3 to, Action whileHeld = null)
    {
        // Frames pass as follows: one after the press, five while moving, three held and one after
        // the release. That is ten in all, so a Drag takes 1 s of game time. The same event object
        // is reused throughout.
        Pointer(target.transform.position);
        var e = new PointerEventData();
        Send<IBeginDragHandler>(target, h => h.OnBeginDrag(e));
        Engine.Frame(0.1f);
        var from = Input.mousePosition;
        var end = Camera.main.WorldToScreenPoint(to);
        for (int i = 1; i <= 5; i++)
        {
            // Step i reaches i/5 of the way, so 20 %, 40 % and so on up to the end point.
            var p = Vector3.LerpUnclamped(from, end, i / 5f);
            // The delta is taken against the previous pointer position, before the pointer is
            // moved.
            e.delta = p - Input.mousePosition;
            Input.mousePosition = p;
            Send<IDragHandler>(target, h => h.OnDrag(e));
            Engine.Frame(0.1f);
        }
        Run(0.3f);
        whileHeld?.Invoke();
        Send<IEndDragHandler>(target, h => h.OnEndDrag(e));
        Engine.Frame(0.1f);
    }

    /// <summary>
    /// Only active objects are searched; the result is null when there are none.
    /// </summary>
    public static T Find<T>() where T : Object => (T)Object.FindObjectsOfType(typeof(T), false).FirstOrDefault();

    // The newest active object of that name.
    public static GameObject Named(string name) =>
        Object.FindObjectsOfType(typeof(Transform), false).Cast<Transform>().Select(t => t.gameObject).LastOrDefault(g => g.name == name);

    // What DraggedObjectManager moves under the pointer.
    public GameObject WorldCopy() =>
        (GameObject)typeof(DraggedObjectManager).GetField("draggedObject", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(DraggedObjects);
}
