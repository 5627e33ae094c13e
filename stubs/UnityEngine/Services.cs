// Stand-in for Unity's player services: Time, Input, Screen, Application (scene loading goes to the
// host's scene table), PlayerPrefs (a file under persistentDataPath), Resources (TextAssets read from
// Assets/Resources in the output; other assets are blank placeholders), Debug (the console), SystemInfo
// and Handheld (the movie is recorded, not played).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float timeSinceLevelLoad { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        internal static void Reset() { time = deltaTime = timeSinceLevelLoad = 0; frameCount = 0; timeScale = 1f; fixedDeltaTime = 0.02f; }
        internal static void Advance(float dt)
        {
            frameCount++;
            deltaTime = dt * timeScale; time += deltaTime; timeSinceLevelLoad += deltaTime;
        }
        internal static void LevelLoaded() => timeSinceLevelLoad = 0;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        KeypadEnter = 271, UpArrow = 273, DownArrow, RightArrow, LeftArrow, Menu = 319
    }

    /// <summary>Input that the host sets for the next frame; cleared after it.</summary>
    public static class Input
    {
        private static Touch[] frameTouches = new Touch[0];
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        private static readonly bool[] mouseUp = new bool[3], mouseHeld = new bool[3];
        public static Touch[] touches => frameTouches;
        public static int touchCount => frameTouches.Length;
        public static Vector3 mousePosition { get; set; }
        public static bool GetKeyDown(KeyCode k) => down.Contains(k);
        public static bool GetKeyUp(KeyCode k) => up.Contains(k);
        public static bool GetMouseButtonUp(int b) => mouseUp[b];
        public static bool GetMouseButton(int b) => mouseHeld[b];

        /// <summary>Host: the touches of the next frame.</summary>
        public static void SetTouches(params Touch[] t) => frameTouches = t;
        /// <summary>Host: a key pressed and released in the next frame.</summary>
        public static void PressKey(KeyCode k) { down.Add(k); up.Add(k); }
        /// <summary>Host: mouse button 0 going down (true), or up (false), at a screen point in the next frame.</summary>
        public static void SetMouse(Vector2 screen, bool? pressed)
        {
            mousePosition = screen;
            if (pressed == true) mouseHeld[0] = true;
            else if (pressed == false) { mouseUp[0] = true; mouseHeld[0] = false; }
        }
        internal static void EndFrame()
        {
            frameTouches = new Touch[0];
            down.Clear(); up.Clear();
            Array.Clear(mouseUp, 0, 3);
        }
        internal static void Reset() { EndFrame(); Array.Clear(mouseHeld, 0, 3); mousePosition = Vector3.zero; }
    }

    public static class Screen
    {
        /// <summary>
        /// Unity reports the real window size and gives these properties no setter; this stub
        /// reports whatever the host sets, 750 by 1334 until then.
        /// </summary>
        public static int width { get; set; } = 750;
        public static int height { get; set; } = 1334;
        public static int sleepTimeout { get; set; }
    }
    public static class SleepTimeout { public const int NeverSleep = -1; }

    public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum SystemLanguage { Bulgarian = 4, English = 10, Hungarian = 18, Polish = 27, Romanian = 29, Russian = 30, Turkish = 37, Unknown = 43 }
    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
        /// <summary>
        /// Unity reports the platform the player actually runs on and gives no setter; this stub
        /// says Android unless the host sets another.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static string version { get; set; } = "1.0";
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        /// <summary>The folder PlayerPrefs and the game's files live in; the host chooses it.</summary>
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "game-data");
        public static string loadedLevelName => Engine.LoadedLevelName;
        /// <summary>Every address the game asked to open, in order.</summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
        public static void LoadLevel(string name) => Engine.RequestLoad(name, false);
        public static AsyncOperation LoadLevelAsync(string name) => Engine.RequestLoad(name, true);
    }

    public static class Debug
    {
        public static bool Quiet { get; set; }
        private static void Write(string level, object m) { if (!Quiet) Console.WriteLine(level + m); }
        public static void Log(object message) => Write("", message);
        public static void LogError(object message) => Write("Error: ", message);
        /// <summary>
        /// Empty body: Unity draws the ray in the editor's scene view, while this stub draws
        /// nothing.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0f) { }
    }

    /// <summary>Kept in a file under Application.persistentDataPath, written on Save.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;
        private static string loadedFrom;
        /// <summary>
        /// Unity keeps PlayerPrefs in a platform store such as the registry or a plist file; this
        /// stub keeps them as escaped key and value lines, split by a tab, in this text file.
        /// </summary>
        private static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.txt");
        private static Dictionary<string, string> Values
        {
            get
            {
                if (values != null && loadedFrom == FilePath) return values;
                values = new Dictionary<string, string>();
                loadedFrom = FilePath;
                if (File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath))
                    {
                        int i = line.IndexOf('\t');
                        if (i > 0) values[Unescape(line.Substring(0, i))] = Unescape(line.Substring(i + 1));
                    }
                return values;
            }
        }
        private static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n");
        private static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length) { i++; sb.Append(s[i] == 't' ? '\t' : s[i] == 'n' ? '\n' : s[i]); }
                else sb.Append(s[i]);
            }
            return sb.ToString();
        }
        public static int GetInt(string key, int def = 0) => Values.TryGetValue(key, out var v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out var r) ? r : def;
        public static float GetFloat(string key, float def = 0f) => Values.TryGetValue(key, out var v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out var r) ? r : def;
        public static string GetString(string key, string def = "") => Values.TryGetValue(key, out var v) ? v : def;
        public static void SetInt(string key, int value) => Values[key] = value.ToString(CultureInfo.InvariantCulture);
        public static void SetFloat(string key, float value) => Values[key] = value.ToString("R", CultureInfo.InvariantCulture);
        public static void SetString(string key, string value) => Values[key] = value ?? "";
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteAll() => Values.Clear();
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, Values.Select(p => Escape(p.Key) + "\t" + Escape(p.Value)));
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public static class Resources
    {
        private static string Root => Path.Combine(AppContext.BaseDirectory, "Assets", "Resources");
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type type)
        {
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                foreach (var ext in new[] { ".json", ".txt", ".bytes" })
                {
                    var f = Path.Combine(Root, path + ext);
                    if (File.Exists(f)) return new TextAsset(File.ReadAllText(f)) { name = Path.GetFileName(path) };
                }
                if (type == typeof(TextAsset)) return null;
                return Engine.Prefab(Path.GetFileName(path));
            }
            // Unity returns null for an asset it cannot find; this stub returns a blank
            // placeholder of the asked type instead.
            return Placeholder(type, path);
        }
        /// <summary>Objects of the loaded scenes, active or not.</summary>
        public static Object[] FindObjectsOfTypeAll(Type type) => Engine.FindComponents(type, true).ToArray();
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Engine.FindComponents(typeof(T), true).Cast<T>().ToArray();
        /// <summary>Missing art: a blank asset named after its path.</summary>
        public static Object Placeholder(Type type, string name)
        {
            if (type == typeof(GameObject)) return Engine.Prefab(name);
            // A blank sprite is 100 pixels square: one world unit.
            var o = type == typeof(Sprite) ? Sprite.Create(new Texture2D(100, 100) { name = name }, new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f)) : (Object)Activator.CreateInstance(type, true);
            o.name = name;
            return o;
        }
        /// <summary>
        /// Returns an operation that is already done, with nothing unloaded, where Unity unloads
        /// unused assets in the background.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true, progress = 1 };
    }

    public enum DeviceType { Unknown, Handheld, Console, Desktop }
    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get; set; } = "local-device";
        /// <summary>
        /// A fixed model name, where Unity reports the device's own.
        /// </summary>
        public static string deviceModel => "Stand-in";
        public static DeviceType deviceType => DeviceType.Handheld;
    }

    public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }
    public enum FullScreenMovieScalingMode { None, AspectFit, AspectFill, Fill }
    public static class Handheld
    {
        /// <summary>Every movie the game asked to play (nothing is played).</summary>
        public static readonly List<string> PlayedMovies = new List<string>();
        public static bool PlayFullScreenMovie(string path, Color bg = default(Color), FullScreenMovieControlMode mode = FullScreenMovieControlMode.Full, FullScreenMovieScalingMode scaling = FullScreenMovieScalingMode.AspectFit)
        {
            PlayedMovies.Add(path);
            Debug.Log("PlayFullScreenMovie " + path);
            // Nothing is shown and the call returns true at once; on a handheld device Unity plays
            // the movie full screen.
            return true;
        }
    }
}
