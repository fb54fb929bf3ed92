// Stand-in for the rest of UnityEngine that the game calls: Debug (to the console), Time, Input and
// Screen (set by the host), an orthographic Camera, PlayerPrefs (kept in a file), Sprite (blank art
// with a physics shape), SpriteRenderer, AudioSource, Gizmos (draw nothing) and the attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>
        /// The context object is ignored here. Unity uses it to point at that object in the editor.
        /// </summary>
        public static void Log(object message, Object context = null) => Console.WriteLine(message);
        public static void LogWarning(object message, Object context = null) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message, Object context = null) => Console.WriteLine("Error: " + message);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Input
    {
        public static Vector3 mousePosition; // set by the host, in pixels
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        /// <summary>
        /// The fullscreen flag is ignored and the size changes at once. Unity applies a new
        /// resolution only when the current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) => (Screen.width, Screen.height) = (width, height);
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        /// <summary>
        /// Takes the first camera found, with no check of the MainCamera tag that Unity's
        /// Camera.main requires.
        /// </summary>
        public static Camera main => (Camera)Object.FindObjectsOfType(typeof(Camera), false).FirstOrDefault();
        float UnitsPerPixel => 2 * orthographicSize / Screen.height;

        /// <summary>
        /// The camera's rotation is ignored, so screen axes map straight onto world x and y.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(Screen.width / 2f + (p.x - c.x) / UnitsPerPixel, Screen.height / 2f + (p.y - c.y) / UnitsPerPixel, p.z - c.z);
        }
    }

    public static class Application
    {
        public static string persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "unity3d", "EWaste");
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> prefs;
        static string loadedFrom;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, string> Prefs
        {
            get
            {
                if (loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    prefs = File.Exists(FilePath) ? File.ReadAllLines(FilePath).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1]) : new();
                }
                return prefs;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out var v) ? int.Parse(v) : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Prefs.TryGetValue(key, out var v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        public static void SetInt(string key, int value) => Prefs[key] = value.ToString();
        public static void SetFloat(string key, float value) => Prefs[key] = value.ToString(CultureInfo.InvariantCulture);
        public static void DeleteKey(string key) => Prefs.Remove(key);

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, Prefs.Select(p => p.Key + "\t" + p.Value));
        }
    }

    // Blank placeholder art, one unit square; its physics shape is the square unless overridden.
    public class Sprite : Object
    {
        List<Vector2[]> shapes = new() { new[] { new Vector2(-0.5f, -0.5f), new(-0.5f, 0.5f), new(0.5f, 0.5f), new(0.5f, -0.5f) } };
        /// <summary>
        /// Here a name is enough to make a sprite. Unity's Sprite has no public constructor and is
        /// made with Sprite.Create from a texture.
        /// </summary>
        public Sprite(string name) => this.name = name;
        public int GetPhysicsShapeCount() => shapes.Count;
        public void OverridePhysicsShape(IList<Vector2[]> physicsShapes) => shapes = physicsShapes.ToList();

        public int GetPhysicsShape(int shapeIdx, List<Vector2> physicsShape)
        {
            physicsShape.Clear();
            physicsShape.AddRange(shapes[shapeIdx]);
            return physicsShape.Count;
        }
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
        public int sortingOrder;
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public bool mute;
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    public class SpaceAttribute : Attribute { }
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName, menuName;
        public int order;
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type type;
        public RequireComponent(Type type) => this.type = type;
    }

    public class DefaultExecutionOrder : Attribute
    {
        public readonly int order;
        public DefaultExecutionOrder(int order) => this.order = order;
    }
}
