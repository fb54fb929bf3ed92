// Stand-in for Unity's player loop, driven by the host (the example or a test): build a scene,
// Load it, then advance it frame by frame. Not a Unity API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> all = new();
        static readonly List<Coroutine> coroutines = new();
        static readonly List<Object> doomed = new();
        static bool loaded;
        internal static event Action Ticked, Cleared;

        // A new, empty scene: everything of the last one is gone.
        public static void Reset()
        {
            // Objects are only flagged as destroyed, with no OnDisable or OnDestroy sent. Unity,
            // by contrast, sends both to a scene's objects when the scene is unloaded.
            foreach (var g in all)
            {
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
            }
            all.Clear();
            coroutines.Clear();
            doomed.Clear();
            loaded = false;
            // Time.time restarts at 0 for each new scene here, unlike Unity, where it counts from
            // the start of the application across scene loads.
            Time.time = 0;
            Physics2D.touching.Clear();
            Cleared?.Invoke();
        }

        // Marks a built hierarchy as a prefab: out of the frame loop and of searches until instantiated.
        public static void Asset(GameObject root)
        {
            foreach (var g in root.Tree())
            {
                g.isAsset = true;
                all.Remove(g);
            }
        }

        // The scene is built: Awake and OnEnable in script execution order.
        public static void Load()
        {
            loaded = true;
            foreach (var b in Behaviours().OrderBy(b => b.GetType().GetCustomAttribute<DefaultExecutionOrder>(true)?.order ?? 0).ToList())
                Sync(b);
        }

        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Time.frameCount++;
            foreach (var b in Behaviours())
                if (b.onEnabled && !b.started)
                {
                    b.started = true;
                    b.Message("Start");
                }
            Physics2D.Step();
            foreach (var b in Behaviours())
                if (b.onEnabled && b.started) b.Tick();
            foreach (var c in coroutines.ToArray())
            {
                if (c.done || c.frame == Time.frameCount || (c.wait -= deltaTime) > 1e-4f) continue;
                Resume(c);
            }
            coroutines.RemoveAll(c => c.done);
            Ticked?.Invoke();
            foreach (var o in doomed.ToArray()) Kill(o);
            doomed.Clear();
        }

        static List<Behaviour> Behaviours() => all.ToArray().SelectMany(g => g.components.OfType<Behaviour>()).ToList();

        internal static void Sync(GameObject go)
        {
            foreach (var b in go.Tree().SelectMany(g => g.components.OfType<Behaviour>()).ToList()) Sync(b);
        }

        // Brings a component's lifecycle in line with its object's state: Awake, OnEnable, OnDisable.
        internal static void Sync(Behaviour b)
        {
            var go = b.gameObject;
            if (!loaded || go.isAsset || go.destroyed) return;
            if (go.activeInHierarchy && !b.awoken)
            {
                b.awoken = true;
                b.Message("Awake");
            }
            var run = go.activeInHierarchy && b.enabled && !b.destroyed;
            if (run != b.onEnabled)
            {
                b.onEnabled = run;
                b.Message(run ? "OnEnable" : "OnDisable");
            }
            if (!go.activeInHierarchy) StopCoroutines(b);
        }

        // Like Unity's serializer: serialized UnityEvents, lists and serializable classes are never null.
        internal static void InitSerializedFields(object target)
        {
            for (var t = target.GetType(); t.Assembly != typeof(Engine).Assembly || t.Namespace != "UnityEngine"; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && f.GetValue(target) == null && !f.FieldType.IsAbstract
                        && (typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType) || typeof(IList).IsAssignableFrom(f.FieldType) && !f.FieldType.IsArray
                            || f.FieldType.Attributes.HasFlag(TypeAttributes.Serializable) && f.FieldType.IsClass && f.FieldType != typeof(string)))
                        f.SetValue(target, Activator.CreateInstance(f.FieldType));
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Resume(c);
            return c;
        }

        static void Resume(Coroutine c)
        {
            if (!c.routine.MoveNext())
            {
                c.done = true;
                return;
            }
            c.wait = c.routine.Current is WaitForSeconds w ? w.seconds : 0;
            c.frame = Time.frameCount;
        }

        internal static void StopCoroutines(Behaviour owner)
        {
            foreach (var c in coroutines) if (c.owner == owner) c.done = true;
        }

        internal static void Destroy(Object o)
        {
            if (!doomed.Contains(o)) doomed.Add(o);
        }

        static void Kill(Object o)
        {
            if (o.destroyed) return;
            var objects = o is GameObject g ? g.Tree().ToList() : new List<GameObject>();
            var components = o is Component c ? new List<Component> { c } : objects.SelectMany(x => x.components).ToList();
            foreach (var b in components.OfType<Behaviour>())
            {
                if (b.onEnabled) b.Message("OnDisable");
                if (b.awoken) b.Message("OnDestroy");
                b.onEnabled = false;
                StopCoroutines(b);
            }
            foreach (var x in components) x.destroyed = true;
            foreach (var x in objects)
            {
                x.destroyed = true;
                all.Remove(x);
            }
            (o as Component)?.gameObject.components.Remove((Component)o);
            (o as GameObject)?.transform.parentTransform?.children.Remove(((GameObject)o).transform);
            o.destroyed = true;
        }
    }
}
