// Stand-in for Unity's value types and static services (Vector2, Vector3, Color, Mathf, Time, Debug,
// Random, Screen, Input, PlayerPrefs, Application, Handheld, Resources, WaitForSeconds,
// AsyncOperation, SceneManager): the members the scripts, the host and the tests call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 Lerp(Vector2 a, Vector2 b, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
        }

        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:0.0}, {1:0.0})", x, y);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y) : this(x, y, 0) { }
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color white => new Color(1, 1, 1);
        public static Color black => new Color(0, 0, 0);
        public static Color yellow => new Color(1, 0.92156863f, 0.015686275f);
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
        public static int Max(int a, int b) => Math.Max(a, b);
    }

    public static class Time
    {
        public static float deltaTime => Engine.FrameTime;
        public static float time => (float)Engine.Time;
        public static float timeSinceLevelLoad => (float)((Engine.frame - Engine.levelFrame) * (double)Engine.FrameTime);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Out.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        /// <summary>An int from min up to but not including max; min when max is not above it.</summary>
        public static int Range(int min, int max) => max <= min ? min : random.Next(min, max);

        /// <summary>A float from min to max, both included.</summary>
        public static float Range(float min, float max) => min + (max - min) * (random.Next(0, (1 << 24) + 1) / (float)(1 << 24));
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1920 in this stub. Unity gives the height of the device's screen in pixels.
        /// </summary>
        public static int height => 1920;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { None, Escape }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    public static class Input
    {
        static Touch? touch;
        static KeyCode keyDown;

        /// <summary>
        /// At most one touch in this stub, set by the host. Unity counts every finger on the
        /// screen.
        /// </summary>
        public static int touchCount => touch.HasValue ? 1 : 0;
        /// <summary>
        /// The index is ignored and the one touch is returned. Unity returns the touch at that
        /// index.
        /// </summary>
        public static Touch GetTouch(int index) => touch.Value;
        public static bool GetKeyDown(KeyCode key) => keyDown == key && key != KeyCode.None;

        /// <summary>The host's finger for the next frame.</summary>
        public static void SetTouch(TouchPhase phase, Vector2 position) => touch = new Touch { phase = phase, position = position };
        /// <summary>The host's key, down for the next frame.</summary>
        public static void SetKeyDown(KeyCode key) => keyDown = key;

        internal static void EndFrame()
        {
            touch = null;
            keyDown = KeyCode.None;
        }
    }

    /// <summary>Kept in playerprefs.json in the data folder, written at every change, as a phone keeps them.</summary>
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Store store;

        static string FilePath => Path.Combine(Application.DataFolder, "playerprefs.json");

        static Store Prefs
        {
            get
            {
                if (store == null)
                    store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
                return store;
            }
        }

        internal static void Forget() => store = null;

        static void Save()
        {
            Directory.CreateDirectory(Application.DataFolder);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(store));
        }

        public static int GetInt(string key) => Prefs.ints.TryGetValue(key, out var v) ? v : 0;
        public static int GetInt(string key, int defaultValue) => Prefs.ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static float GetFloat(string key) => Prefs.floats.TryGetValue(key, out var v) ? v : 0;
        public static string GetString(string key) => Prefs.strings.TryGetValue(key, out var v) ? v : "";

        public static void SetInt(string key, int value) { Prefs.ints[key] = value; Save(); }
        public static void SetFloat(string key, float value) { Prefs.floats[key] = value; Save(); }
        public static void SetString(string key, string value) { Prefs.strings[key] = value; Save(); }

        public static void DeleteAll()
        {
            store = new Store();
            Save();
        }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public enum RuntimePlatform { OSXPlayer, IPhonePlayer, Android }

    public static class Application
    {
        /// <summary>The folder named by GAME_DATA, else one under the user's home.</summary>
        public static string DataFolder => Environment.GetEnvironmentVariable("GAME_DATA") is string d && d != ""
            ? d : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".racing-game");

        /// <summary>
        /// Taken from the GAME_OFFLINE variable and never carrier data. Unity reports the device's
        /// actual connection.
        /// </summary>
        public static NetworkReachability internetReachability => Environment.GetEnvironmentVariable("GAME_OFFLINE") != null
            ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>
        /// Always Android in this stub. Unity reports the platform the game is running on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;

        public static string temporaryCachePath => Directory.CreateDirectory(Path.Combine(DataFolder, "cache")).FullName;

        /// <summary>
        /// Only prints the address. Unity opens it in the device's browser or handler.
        /// </summary>
        public static void OpenURL(string url) => Console.Out.WriteLine("Open URL: " + url);

        public static void Quit() => Engine.Quit();
    }

    public static class Handheld
    {
        /// <summary>
        /// Only prints. Unity makes the device vibrate.
        /// </summary>
        public static void Vibrate() => Console.Out.WriteLine("Vibrate");
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation
    {
        internal System.Threading.Tasks.Task task;
        internal void Wait() => task.Wait(TimeSpan.FromSeconds(30));
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static readonly Dictionary<string, GameObject[]> folders = new Dictionary<string, GameObject[]>();

        internal static void Forget()
        {
            assets.Clear();
            folders.Clear();
        }

        /// <summary>Reads Resources/PATH.json into the ScriptableObject type that its m_Script names; the same object on every call.</summary>
        public static Object Load(string path)
        {
            if (assets.TryGetValue(path, out var asset)) return asset;
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (!File.Exists(file)) return null;
            var json = File.ReadAllText(file);
            var script = JsonDocument.Parse(json).RootElement.GetProperty("m_Script").GetString();
            var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(script)).First(t => t != null);
            var options = new JsonSerializerOptions { IncludeFields = true, Converters = { new AssetReference() } };
            asset = (Object)JsonSerializer.Deserialize(json, type, options);
            asset.name = Path.GetFileName(path);
            return assets[path] = asset;
        }

        /// <summary>The prefabs the host made for that folder, in name order.</summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            if (!folders.TryGetValue(path, out var prefabs)) folders[path] = prefabs = Engine.LoadPrefabs(path);
            return prefabs.OfType<T>().ToArray();
        }

        // A sprite or a sound in the asset is written as {"name": ..., "length": seconds}.
        class AssetReference : JsonConverter<Object>
        {
            public override bool CanConvert(Type type) => type == typeof(Sprite) || type == typeof(AudioClip);

            public override Object Read(ref Utf8JsonReader reader, Type type, JsonSerializerOptions options)
            {
                var e = JsonElement.ParseValue(ref reader);
                if (e.ValueKind == JsonValueKind.Null) return null;
                var name = e.GetProperty("name").GetString();
                if (type == typeof(Sprite)) return new Sprite { name = name };
                return new AudioClip(name, e.TryGetProperty("length", out var l) ? l.GetSingle() : 0);
            }

            public override void Write(Utf8JsonWriter writer, Object value, JsonSerializerOptions options)
            {
                writer.WriteStartObject();
                writer.WriteString("name", value.name);
                writer.WriteEndObject();
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        /// <summary>Loads at the end of the frame: the scene's objects go, the host's builder makes the new ones.</summary>
        public static void LoadScene(string sceneName) => Engine.RequestScene(sceneName);

        public static Scene GetActiveScene() => new Scene { name = Engine.ActiveScene };
    }
}
