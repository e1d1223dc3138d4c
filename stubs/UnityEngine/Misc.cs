// Stand-in for Unity's services and value types: PlayerPrefs, JsonUtility, Resources, Application,
// SystemInfo, Screen, Camera, Random, Debug, scenes, the math structs, audio and animator components.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    /// <summary>Kept as JSON in "PlayerPrefs.json" in the save folder, written on each change.</summary>
    public static class PlayerPrefs
    {
        private static JObject data;
        private static string loaded;

        private static JObject Data
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (data == null || path != loaded)
                {
                    loaded = path;
                    try { data = File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : new JObject(); }
                    catch (JsonException) { data = new JObject(); }
                }
                return data;
            }
        }

        private static void Set(string key, JToken value)
        {
            Data[key] = value;
            // The whole file is rewritten on every Set, while Unity keeps changes in memory until
            // PlayerPrefs.Save or a normal quit writes them.
            File.WriteAllText(loaded, data.ToString());
        }

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static int GetInt(string key, int defaultValue = 0) => Data[key]?.Type == JTokenType.Integer ? (int)Data[key] : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data[key]?.Type == JTokenType.String ? (string)Data[key] : defaultValue;
        public static bool HasKey(string key) => Data.ContainsKey(key);
    }

    /// <summary>
    /// Public fields (no properties) of [Serializable] classes, through
    /// Newtonsoft.Json; empty or bad text throws ArgumentException as Unity does.
    /// </summary>
    public static class JsonUtility
    {
        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var sw = new StringWriter(CultureInfo.InvariantCulture);
            using (var w = new JsonTextWriter(sw) { Formatting = prettyPrint ? Formatting.Indented : Formatting.None, Indentation = 4 })
                Write(obj, obj.GetType(), 0).WriteTo(w);
            return sw.ToString();
        }

        public static T FromJson<T>(string json) => (T)Read(Parse(json), typeof(T), Activator.CreateInstance(typeof(T), true), 0);

        private static JObject Parse(string json)
        {
            if (string.IsNullOrWhiteSpace(json)) throw new ArgumentException("JSON parse error: The document is empty.");
            try
            {
                var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None };
                var token = JToken.ReadFrom(reader);
                if (reader.Read() || !(token is JObject o)) throw new JsonReaderException();
                return o;
            }
            catch (JsonException) { throw new ArgumentException("JSON parse error: Invalid value."); }
        }

        private static JToken Write(object v, Type t, int depth)
        {
            if (t == typeof(string)) return new JValue((string)v ?? "");
            if (t.IsEnum) return new JValue(Convert.ToInt64(v));
            if (t.IsPrimitive) return new JValue(v);
            // Unity writes the referenced object's real instance ID here; this stub always writes
            // 0, and Read leaves any such field as it was.
            if (typeof(Object).IsAssignableFrom(t)) return new JObject { ["instanceID"] = 0 };
            if (t.IsArray || Serial.IsList(t))
            {
                var a = new JArray();
                var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                if (v != null) foreach (var e in (IEnumerable)v) a.Add(Write(e, et, depth + 1));
                return a;
            }
            var o = new JObject();
            if (v == null && depth < 8 && (t.IsValueType || t.GetConstructor(Type.EmptyTypes) != null)) v = Activator.CreateInstance(t);
            if (v != null && depth < 8)
                foreach (var f in Serial.Fields(t)) o[f.Name] = Write(f.GetValue(v), f.FieldType, depth + 1);
            return o;
        }

        private static object Read(JToken tok, Type t, object existing, int depth)
        {
            if (tok.Type == JTokenType.Null || typeof(Object).IsAssignableFrom(t)) return existing;
            try
            {
                if (t == typeof(string)) return tok is JValue ? tok.ToString() : existing;
                if (t.IsEnum) return Enum.ToObject(t, tok.ToObject<long>());
                if (t.IsPrimitive) return tok.ToObject(t);
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is InvalidCastException || e is OverflowException || e is JsonException)
            {
                return existing;
            }
            if (t.IsArray || Serial.IsList(t))
            {
                if (!(tok is JArray ja)) return existing;
                var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(typeof(System.Collections.Generic.List<>).MakeGenericType(et));
                foreach (var e in ja) list.Add(Read(e, et, et.IsValueType ? Activator.CreateInstance(et) : null, depth + 1));
                if (!t.IsArray) return list;
                var arr = Array.CreateInstance(et, list.Count);
                list.CopyTo(arr, 0);
                return arr;
            }
            if (!(tok is JObject jo) || depth > 8) return existing;
            object target = existing ?? Activator.CreateInstance(t, true);
            foreach (var f in Serial.Fields(t))
                if (jo.TryGetValue(f.Name, out var ft)) f.SetValue(target, Read(ft, f.FieldType, f.GetValue(target), depth + 1));
            return target;
        }
    }

    public class TextAsset : Object
    {
        internal TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public class Texture2D : Object { }

    public class Sprite : Object
    {
        public Rect rect { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { rect = rect };
    }

    public static class Resources
    {
        /// <summary>A TextAsset from Resources/NAME.txt beside the game; null when missing.</summary>
        public static T Load<T>(string path) where T : Object
        {
            // Only TextAsset loads, and only from a .txt file; any other type gives null, unlike
            // Unity, which also loads sprites, textures, prefabs and the like from Resources.
            if (typeof(T) != typeof(TextAsset)) return null;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            return File.Exists(file) ? (T)(Object)new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) } : null;
        }
    }

    public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }
    public enum NetworkReachability { ReachableViaLocalAreaNetwork = 2 }
    public enum SystemLanguage { ChineseSimplified = 40 }

    public static class Application
    {
        private static string _version;

        /// <summary>GAME_SAVE_DIR, else ./save; made if missing.</summary>
        public static string persistentDataPath
        {
            // Unity gives a fixed folder per platform and app instead of reading an environment
            // variable or using the working folder.
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_SAVE_DIR");
                dir = Path.GetFullPath(string.IsNullOrEmpty(dir) ? "save" : dir);
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        /// <summary>The game's informational version without its "+commit" part.</summary>
        public static string version
        {
            get
            {
                if (_version != null) return _version;
                var asm = Assembly.GetEntryAssembly();
                string v = asm?.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion
                           ?? asm?.GetName().Version?.ToString(3) ?? "";
                int plus = v.IndexOf('+');
                return _version = plus >= 0 ? v.Substring(0, plus) : v;
            }
        }
        /// <summary>
        /// These three values are fixed here, whereas Unity reports the running platform, the
        /// actual network state and the device's language.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static SystemLanguage systemLanguage => SystemLanguage.ChineseSimplified;
        public static bool runInBackground { get; set; }

        /// <summary>Ends the loop; OnApplicationQuit runs at the end of the frame (at once outside a frame).</summary>
        public static void Quit()
        {
            Console.WriteLine("Application.Quit");
            EngineLoop.quitRequested = true;
            if (!EngineLoop.inStep) EngineLoop.Quit();
        }
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
    }

    public static class SystemInfo
    {
        private static string idDir, id;

        /// <summary>Made once (a Guid) and kept in "device_id" in the save folder.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                string dir = Application.persistentDataPath;
                if (dir == idDir) return id;
                string file = Path.Combine(dir, "device_id");
                id = File.Exists(file) ? File.ReadAllText(file).Trim() : "";
                if (id == "")
                {
                    id = Guid.NewGuid().ToString("N");
                    File.WriteAllText(file, id);
                }
                idDir = dir;
                return id;
            }
        }
        /// <summary>
        /// Fixed strings here; Unity reports the model, name and operating system of the device it
        /// runs on.
        /// </summary>
        public static string deviceModel => "Xiaomi Redmi Note 9 Pro";
        public static string deviceName => "Redmi";
        public static string operatingSystem => "Android OS 11 / API-30 (RKQ1.200826.002/V12.5.1.0.RJZCNXM)";
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed portrait size; Unity gives the current screen or window size in pixels.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public class Camera : Behaviour
    {
        private static Camera _main;
        /// <summary>
        /// Always gives a camera, made hidden on first use, whereas Unity returns the first enabled
        /// camera tagged MainCamera, or null when there is none.
        /// </summary>
        public static Camera main => _main ??= new GameObject("Main Camera", false) { hidden = true }.AddComponent<Camera>();
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
    }

    public static class Random
    {
        private static System.Random rnd = new System.Random();
        public static void InitState(int seed) => rnd = new System.Random(seed);
        /// <summary>max excluded.</summary>
        public static int Range(int min, int max) => min < max ? rnd.Next(min, max) : min > max ? rnd.Next(max + 1, min + 1) : min;
        /// <summary>
        /// NextDouble never reaches 1, so max is never returned, unlike Unity, whose float Range
        /// includes max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)rnd.NextDouble() * (max - min);
    }

    public static class Debug
    {
        private static string Text(object m) => m is Object o && !o ? "null" : m?.ToString() ?? "Null";
        public static void Log(object message) => Console.Out.WriteLine(Text(message));
        public static void LogError(object message) => Console.Error.WriteLine(Text(message));
        public static void LogException(Exception exception) => Console.Error.WriteLine(exception);
    }

    [Serializable]
    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1);
        public static Color black => new Color(0, 0, 0);
        public static Color red => new Color(1, 0, 0);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
    }

    public static class ColorUtility
    {
        /// <summary>"#RGB", "#RGBA", "#RRGGBB" or "#RRGGBBAA".</summary>
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = default;
            // Unity also accepts color names such as "red"; here any string without a leading #
            // gives false.
            if (htmlString == null || !htmlString.StartsWith("#")) return false;
            string h = htmlString.Substring(1);
            if (h.Length == 3 || h.Length == 4)
                h = string.Concat(System.Linq.Enumerable.Select(h, c => new string(c, 2)));
            if ((h.Length != 6 && h.Length != 8) || !uint.TryParse(h, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint v)) return false;
            if (h.Length == 6) v = (v << 8) | 0xFF;
            color = new Color((v >> 24) / 255f, ((v >> 16) & 0xFF) / 255f, ((v >> 8) & 0xFF) / 255f, (v & 0xFF) / 255f);
            return true;
        }
    }

    [Serializable]
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2})", x, y);
    }

    [Serializable]
    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0f) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public static float Distance(Vector3 a, Vector3 b)
            => (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
    }

    [Serializable]
    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity => new Quaternion(0, 0, 0, 1);
    }

    [Serializable]
    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public static class RectTransformUtility
    {
        /// <summary>Plain: the screen point minus the rectangle's world position.</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // The camera and the rectangle's pivot, rotation and scale are ignored; Unity projects
            // the point through the camera onto the rectangle's plane.
            localPoint = screenPoint - (Vector2)rect.position;
            return true;
        }
    }

    /// <summary>Silent: remembers what it was told.</summary>
    public class AudioSource : Behaviour
    {
        public bool mute { get; set; }
        [field: NonSerialized] public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop, whereas Unity clears it when the clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    /// <summary>No animation.</summary>
    public class Animator : Behaviour
    {
        public void Play(string stateName) { }
    }

    public class TrailRenderer : Component
    {
        public float time { get; set; } = 5f;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>The scene named by EngineLoop.BeginSceneLoad.</summary>
        public static Scene GetActiveScene() => new Scene { name = EngineLoop.sceneName };
    }
}
