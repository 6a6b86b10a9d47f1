// Stand-in for Unity's static services: Time, Input, Screen, Application, PlayerPrefs,
// Resources, Debug and SystemInfo. See README.md.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        static float scale = 1f;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float timeSinceLevelLoad { get { return time; } }
        public static int frameCount { get { return Host.FrameCount; } }
        public static float fixedDeltaTime = 0.02f;

        /// <summary>0 pauses scaled time; deltaTime is the frame's length times this.</summary>
        public static float timeScale
        {
            get { return scale; }
            set { scale = Math.Max(0f, value); }
        }

        internal static void Advance(float seconds)
        {
            unscaledDeltaTime = seconds;
            unscaledTime += seconds;
            deltaTime = seconds * scale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            scale = 1f;
            time = deltaTime = unscaledTime = unscaledDeltaTime = 0f;
        }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        RightShift = 303,
        LeftShift = 304,
        RightControl = 305,
        LeftControl = 306,
        Menu = 319,
        Mouse0 = 323,
        Mouse1 = 324
    }

    /// <summary>Input the host sets: keys held, axes, touches and the mouse.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> released = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static Touch[] currentTouches = new Touch[0];

        public static Vector3 mousePosition { get; set; }
        public static Vector3 acceleration { get; set; }
        public static bool multiTouchEnabled { get; set; }

        /// <summary>Host side: holds or releases a key from the next frame on.</summary>
        public static void SetKey(KeyCode key, bool down)
        {
            if (down && held.Add(key))
                pressed.Add(key);
            if (!down && held.Remove(key))
                released.Add(key);
        }

        /// <summary>Host side: sets an axis such as "Vertical" or "Horizontal", from -1 to 1.</summary>
        public static void SetAxis(string name, float value) { axes[name] = Mathf.Clamp(value, -1f, 1f); }

        /// <summary>Host side: the touches of the next frames.</summary>
        public static void SetTouches(params Touch[] touches) { currentTouches = touches ?? new Touch[0]; }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }

        public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key); }

        public static bool GetKeyUp(KeyCode key) { return released.Contains(key); }

        public static bool GetMouseButton(int button) { return held.Contains(KeyCode.Mouse0 + button); }

        public static bool GetMouseButtonDown(int button) { return pressed.Contains(KeyCode.Mouse0 + button); }

        public static bool GetMouseButtonUp(int button) { return released.Contains(KeyCode.Mouse0 + button); }

        public static float GetAxis(string axisName)
        {
            float value;
            return axes.TryGetValue(axisName, out value) ? value : 0f;
        }

        public static float GetAxisRaw(string axisName) { return Math.Sign(GetAxis(axisName)); }

        public static bool GetButton(string buttonName) { return GetAxis(buttonName) != 0f; }

        public static int touchCount { get { return currentTouches.Length; } }

        public static Touch[] touches { get { return (Touch[])currentTouches.Clone(); } }

        public static Touch GetTouch(int index) { return currentTouches[index]; }

        internal static void EndFrame()
        {
            pressed.Clear();
            released.Clear();
        }

        internal static void Reset()
        {
            held.Clear();
            EndFrame();
            axes.Clear();
            currentTouches = new Touch[0];
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 800;
        public static int height { get; set; } = 480;
        public static float dpi { get { return 160f; } }
        public static bool fullScreen { get; set; }
        public static int sleepTimeout { get; set; }
    }

    public enum RuntimePlatform
    {
        WindowsEditor,
        OSXEditor,
        IPhonePlayer,
        Android,
        LinuxPlayer,
        BlackBerryPlayer
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        static string persistentPath;

        /// <summary>The folder PlayerPrefs and saved files go to; the host may set it.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (persistentPath == null)
                    persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Game");
                return persistentPath;
            }
            set
            {
                persistentPath = value;
                Directory.CreateDirectory(value);
                PlayerPrefs.Load();
            }
        }

        public static string dataPath { get { return AppContext.BaseDirectory; } }
        public static string temporaryCachePath { get { return Path.GetTempPath(); } }
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.BlackBerryPlayer; } }
        public static string loadedLevelName { get; set; } = "Game";
        public static int targetFrameRate { get; set; } = -1;
        public static string systemLanguage { get { return CultureInfo.CurrentCulture.EnglishName; } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        /// <summary>The URLs opened, newest last; nothing is launched.</summary>
        public static List<string> OpenedURLs { get; } = new List<string>();

        public static bool QuitRequested { get; private set; }

        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL " + url);
            OpenedURLs.Add(url);
        }

        public static void Quit()
        {
            QuitRequested = true;
            Host.Broadcast("OnApplicationQuit");
        }
    }

    /// <summary>Settings kept in one file under Application.persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        internal static void Load()
        {
            values = new Dictionary<string, string>();
            if (!File.Exists(FilePath))
                return;
            foreach (string line in File.ReadAllLines(FilePath))
            {
                int tab = line.IndexOf('\t');
                if (tab > 0)
                    values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
            }
        }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                    Load();
                return values;
            }
        }

        static void Set(string key, string value)
        {
            Values[key] = value;
            Save();
        }

        public static void Save()
        {
            File.WriteAllLines(FilePath, Values.Select(p => Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value)));
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }

        public static void DeleteAll() { Values.Clear(); Save(); }

        public static void SetInt(string key, int value) { Set(key, "i" + value.ToString(CultureInfo.InvariantCulture)); }

        public static void SetFloat(string key, float value) { Set(key, "f" + value.ToString("R", CultureInfo.InvariantCulture)); }

        public static void SetString(string key, string value) { Set(key, "s" + value); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string v;
            return Values.TryGetValue(key, out v) && v[0] == 'i' ? int.Parse(v.Substring(1), CultureInfo.InvariantCulture) : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            string v;
            return Values.TryGetValue(key, out v) && v[0] == 'f' ? float.Parse(v.Substring(1), CultureInfo.InvariantCulture) : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string v;
            return Values.TryGetValue(key, out v) && v[0] == 's' ? v.Substring(1) : defaultValue;
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text, byte[] bytes)
        {
            this.text = text;
            this.bytes = bytes;
        }

        public string text { get; private set; }
        public byte[] bytes { get; private set; }
    }

    /// <summary>Loads files from the Resources folder beside the assembly.</summary>
    public static class Resources
    {
        static readonly string[] imageExtensions = { ".png", ".jpg", ".jpeg" };

        public static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type type)
        {
            string dir = Path.Combine(Folder, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir))
                return null;
            string file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").OrderBy(f => f).FirstOrDefault();
            if (file == null)
                return null;
            Object asset;
            if (imageExtensions.Contains(Path.GetExtension(file).ToLowerInvariant()))
                asset = new Texture2D(File.ReadAllBytes(file));
            else
                asset = new TextAsset(File.ReadAllText(file), File.ReadAllBytes(file));
            asset.name = Path.GetFileName(path);
            return type.IsInstanceOfType(asset) ? asset : null;
        }

        public static void UnloadAsset(Object assetToUnload) { }

        public static void UnloadUnusedAssets() { }
    }

    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public static class Debug
    {
        /// <summary>Host side: every message logged, newest last.</summary>
        public static List<string> Messages { get; } = new List<string>();

        /// <summary>Host side: false keeps the console quiet.</summary>
        public static bool ToConsole = true;

        static void Write(LogType type, object message)
        {
            string text = (type == LogType.Log ? "" : type + ": ") + message;
            lock (Messages)
                Messages.Add(text);
            if (ToConsole)
                Console.WriteLine(text);
        }

        public static void Log(object message) { Write(LogType.Log, message); }

        public static void Log(object message, Object context) { Write(LogType.Log, message); }

        public static void LogWarning(object message) { Write(LogType.Warning, message); }

        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }

        public static void LogError(object message) { Write(LogType.Error, message); }

        public static void LogError(object message, Object context) { Write(LogType.Error, message); }

        public static void LogException(Exception exception) { Write(LogType.Exception, exception); }

        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public static class SystemInfo
    {
        public static int processorFrequency { get { return 2000; } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
        public static int systemMemorySize { get { return 2048; } }
        public static int graphicsMemorySize { get { return 512; } }
        public static string deviceModel { get { return "Stand-in"; } }
        public static string deviceUniqueIdentifier { get { return "stand-in-device"; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
    }
}
