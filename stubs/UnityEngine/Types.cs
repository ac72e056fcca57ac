// Stand-in for the Unity engine's value types, time, logging, settings storage, resources, camera,
// rendering, audio and platform classes; only what the game calls, without rendering or sound output.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero { get { return new Vector2(0, 0); } }
        public static Vector2 one { get { return new Vector2(1, 1); } }
        public static float Distance(Vector2 a, Vector2 b) { return (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y)); }
        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
        /// <summary>
        /// Points compare exactly here, while Unity counts points closer than about 1e-5 as equal.
        /// </summary>
        public static bool operator ==(Vector2 a, Vector2 b) { return a.x == b.x && a.y == b.y; }
        public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
        public override bool Equals(object o) { return o is Vector2 v && v == this; }
        public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode(); }
        public override string ToString() { return string.Format("({0:0.00}, {1:0.00})", x, y); }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public Vector3(float x, float y) : this(x, y, 0) { }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 back { get { return new Vector3(0, 0, -1); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator *(float d, Vector3 a) { return a * d; }
        /// <summary>
        /// Points compare exactly here, as in Vector2, without Unity's small tolerance.
        /// </summary>
        public static bool operator ==(Vector3 a, Vector3 b) { return a.x == b.x && a.y == b.y && a.z == b.z; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
        public override bool Equals(object o) { return o is Vector3 v && v == this; }
        public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode(); }
        public override string ToString() { return string.Format("({0:0.00}, {1:0.00}, {2:0.00})", x, y, z); }
    }

    public struct Quaternion { public static Quaternion identity { get { return new Quaternion(); } } }

    public struct Bounds { public Vector3 size; }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color(1, 1, 1, 1); } }
        public static Color black { get { return new Color(0, 0, 0, 1); } }
        public static bool operator ==(Color x, Color y) { return x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a; }
        public static bool operator !=(Color x, Color y) { return !(x == y); }
        public override bool Equals(object o) { return o is Color c && c == this; }
        public override int GetHashCode() { return r.GetHashCode() ^ g.GetHashCode() ^ b.GetHashCode() ^ a.GetHashCode(); }
    }

    public static class Mathf
    {
        public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
        public static float Cos(float f) { return (float)Math.Cos(f); }
        public static float Sin(float f) { return (float)Math.Sin(f); }
        public static int FloorToInt(float f) { return (int)Math.Floor(f); }
        public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
        public static float Max(float a, float b) { return Math.Max(a, b); }
        public static float Min(float a, float b) { return Math.Min(a, b); }
        public static int Min(int a, int b) { return Math.Min(a, b); }
    }

    public static class Random
    {
        public static System.Random source = new System.Random();
        /// <summary>
        /// NextDouble stays below 1, so max is never returned, while Unity's float Range includes
        /// max.
        /// </summary>
        public static float Range(float min, float max) { return min + (float)source.NextDouble() * (max - min); }
        public static int Range(int min, int max) { return max <= min ? min : source.Next(min, max); }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; } = 0.02f;
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float timeScale = 1f;
        /// <summary>
        /// This follows unscaledTime, so it only moves when that is set, while Unity reads the real
        /// clock on each call.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
    }

    public static class Debug
    {
        /// <summary>Where log lines go; the start program prints them, tests may collect them.</summary>
        public static Action<string> output = s => Console.Error.WriteLine(s);
        public static void Log(object m) { output(m?.ToString()); }
        public static void LogWarning(object m) { output("warning: " + m); }
        public static void LogError(object m) { output("error: " + m); }
        public static void LogException(Exception e) { output("exception: " + e); }
    }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>
        /// These are fixed values, while Unity reports them from the build and the running device.
        /// </summary>
        public static string version = "1.0.0";
        public static string identifier = "example.game.idle";
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>Save folder: GAME_DATA_DIR, else ./savedata.</summary>
        public static string persistentDataPath = Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? Path.Combine(Directory.GetCurrentDirectory(), "savedata");
        public static string streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static readonly List<string> openedUrls = new List<string>();
        /// <summary>
        /// The URL is only recorded and logged, not opened in a browser as Unity does.
        /// </summary>
        public static void OpenURL(string url) { openedUrls.Add(url); Debug.Log("open url: " + url); }
    }

    public static class Screen { public static int width = 1080; public static int height = 1920; }

    /// <summary>Settings kept as JSON in persistentDataPath/playerprefs.json.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> data;
        static string file { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }
        static Dictionary<string, JsonElement> store
        {
            get
            {
                if (data == null)
                    data = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(file)) : new Dictionary<string, JsonElement>();
                return data;
            }
        }
        /// <summary>
        /// Every Set writes the whole file at once, while Unity keeps changes in memory until Save
        /// or quit.
        /// </summary>
        static void set(string key, object v) { store[key] = JsonSerializer.SerializeToElement(v); Save(); }
        public static void Save() { Directory.CreateDirectory(Application.persistentDataPath); File.WriteAllText(file, JsonSerializer.Serialize(store)); }
        /// <summary>Forgets what was read, so the next call reads the file again (a new start).</summary>
        public static void Reload() { data = null; }
        public static bool HasKey(string key) { return store.ContainsKey(key); }
        public static void DeleteKey(string key) { if (store.Remove(key)) Save(); }
        public static void SetInt(string key, int v) { set(key, v); }
        public static void SetString(string key, string v) { set(key, v); }
        public static int GetInt(string key, int def = 0) { return store.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : def; }
        public static string GetString(string key, string def = "") { return store.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : def; }
    }

    public class Sprite : Object
    {
        /// <summary>
        /// Every sprite here measures one unit each way, while Unity derives the size from the
        /// sprite's pixels.
        /// </summary>
        public Bounds bounds = new Bounds { size = Vector3.one };
        /// <summary>A blank placeholder: the game's art is not part of the code.</summary>
        public static Sprite blank(string name) { return new Sprite { name = name }; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public bool flipX;
        public Color color = Color.white;
    }

    public class Canvas : Behaviour { public float scaleFactor = 1f; }

    public class Camera : Behaviour
    {
        /// <summary>
        /// This stays null until something assigns it, while Unity finds the camera tagged
        /// MainCamera.
        /// </summary>
        public static Camera main { get; set; }
        public float orthographicSize = 5f;
        public float aspect { get { return (float)Screen.width / Screen.height; } }
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            var p = transform.position;
            // Z passes through unchanged and rotation is ignored, while Unity treats z as the
            // distance ahead of the camera.
            return new Vector3(p.x + (v.x - 0.5f) * 2 * orthographicSize * aspect, p.y + (v.y - 0.5f) * 2 * orthographicSize, v.z);
        }
        public Vector3 WorldToViewportPoint(Vector3 w)
        {
            var p = transform.position;
            return new Vector3((w.x - p.x) / (2 * orthographicSize * aspect) + 0.5f, (w.y - p.y) / (2 * orthographicSize) + 0.5f, w.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z)); }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch { public TouchPhase phase; public Vector2 position; public Vector2 deltaPosition; }
    public static class Input
    {
        /// <summary>Touches of the current frame; the start program has none.</summary>
        public static readonly List<Touch> touches = new List<Touch>();
        public static int touchCount { get { return touches.Count; } }
        public static Touch GetTouch(int i) { return touches[i]; }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
        public readonly List<int> triggers = new List<int>();
        public static int StringToHash(string name) { unchecked { int h = 17; foreach (var ch in name) h = h * 31 + ch; return h; } }
        /// <summary>Animation events of the scene's clips: what runs when a trigger's clip plays.</summary>
        public readonly Dictionary<int, Action> clipEvents = new Dictionary<int, Action>();
        /// <summary>
        /// The clip's event runs at once, while Unity's trigger waits for a transition and fires
        /// events as the clip plays.
        /// </summary>
        public void SetTrigger(int id) { triggers.Add(id); if (clipEvents.TryGetValue(id, out var e)) e(); }
        public void SetBool(int id, bool v) { bools[id] = v; }
        public bool GetBool(int id) { return bools.TryGetValue(id, out var v) && v; }
    }

    public class AudioClip : Object
    {
        public float length;
        public void UnloadAudioData() { }
    }
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }
        public readonly List<string> played = new List<string>();
        /// <summary>
        /// isPlaying stays false even after Play, while Unity reports true while the clip sounds.
        /// </summary>
        public void Play() { isPlaying = false; if (clip != null) played.Add(clip.name); }
        public void Stop() { isPlaying = false; }
    }

    public class ResourceRequest : AsyncOperation { public Object asset; }

    /// <summary>
    /// Resources: objects the start program registers by path (prefabs, tables), audio clips from the empty
    /// placeholder files under Assets/Resources, and a blank placeholder sprite for any picture.
    /// </summary>
    public static class Resources
    {
        public static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
        public static string root = Path.Combine(AppContext.BaseDirectory, "Assets", "Resources");

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        static Object Load(string path, Type t)
        {
            if (registered.TryGetValue(path, out var o) && t.IsInstanceOfType(o)) return o;
            if (t == typeof(Sprite)) return Sprite.blank(Path.GetFileName(path));
            return null;
        }
        public static T[] LoadAll<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(AudioClip))
            {
                var dir = Path.Combine(root, path);
                if (!Directory.Exists(dir)) return new T[0];
                return Directory.GetFiles(dir).OrderBy(f => f).Select(f => (T)(Object)new AudioClip { name = Path.GetFileNameWithoutExtension(f) }).ToArray();
            }
            if (typeof(T) == typeof(Sprite)) return new[] { (T)(Object)Sprite.blank(Path.GetFileName(path)) };
            return registered.Where(p => p.Key.StartsWith(path + "/") && p.Value is T).Select(p => (T)p.Value).ToArray();
        }
        public static ResourceRequest LoadAsync(string path) { return new ResourceRequest { asset = Load(path, typeof(Object)) }; }
        /// <summary>
        /// This frees nothing, unlike Unity.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }

    public class AndroidJavaObject
    {
        /// <summary>
        /// Every call does nothing and GetStatic gives the type's default, while Unity's calls
        /// reach the Java runtime.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args) { }
        public void Call(string method, params object[] args) { }
        public T GetStatic<T>(string field) { return default(T); }
    }
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
        public void CallStatic(string method, params object[] args) { }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class SpaceAttribute : Attribute { public SpaceAttribute(float h = 8) { } }
    [AttributeUsage(AttributeTargets.Field)] public class MultilineAttribute : Attribute { public MultilineAttribute(int lines = 3) { } }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string h) { } }
    [AttributeUsage(AttributeTargets.Class)] public class RequireComponent : Attribute { public RequireComponent(Type t) { } }
    [AttributeUsage(AttributeTargets.Class)] public class CreateAssetMenuAttribute : Attribute { public string menuName; public string fileName; }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
}

namespace UnityEngine.Audio
{
    public class AudioMixerSnapshot : Object { }
    public class AudioMixer : Object
    {
        public AudioMixerSnapshot current;
        /// <summary>
        /// This switches to the first snapshot at once and ignores weights and time, while Unity
        /// blends over time.
        /// </summary>
        public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float time) { current = snapshots[0]; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager { }
}

namespace UnityEngine
{
    /// <summary>JSON for objects' public and serialized fields, through System.Text.Json.</summary>
    public static class JsonUtility
    {
        /// <summary>
        /// Public properties are included, private [SerializeField] fields are left out and enums
        /// are written as names, while Unity writes enums as numbers.
        /// </summary>
        static readonly System.Text.Json.JsonSerializerOptions options = new System.Text.Json.JsonSerializerOptions { IncludeFields = true, Converters = { new System.Text.Json.Serialization.JsonStringEnumConverter() } };
        public static string ToJson(object obj) { return System.Text.Json.JsonSerializer.Serialize(obj, obj.GetType(), options); }
        public static T FromJson<T>(string json) { return System.Text.Json.JsonSerializer.Deserialize<T>(json, options); }
        public static void FromJsonOverwrite(string json, object target)
        {
            var src = System.Text.Json.JsonSerializer.Deserialize(json, target.GetType(), options);
            // Fields absent from the JSON are reset to the type's initial values, while Unity
            // leaves them unchanged.
            foreach (var f in target.GetType().GetFields()) f.SetValue(target, f.GetValue(src));
        }
    }
}
