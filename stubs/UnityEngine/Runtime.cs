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
        public static float deltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; private set; }

        /// <summary>0 pauses scaled time; deltaTime is the frame's length times this.</summary>
        public static float timeScale
        {
            get { return scale; }
            set { scale = Math.Max(0f, value); }
        }

        internal static void Advance(float seconds)
        {
            realtimeSinceStartup += seconds;
            deltaTime = seconds * scale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            scale = 1f;
            time = deltaTime = realtimeSinceStartup = 0f;
        }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        Menu = 319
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
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>Input the host sets: keys held and axes; key presses and touches last one frame.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static Touch[] frameTouches = new Touch[0];

        /// <summary>Host side: holds or releases a key; a key newly held is down in the next frame.</summary>
        public static void SetKey(KeyCode key, bool down)
        {
            if (down && held.Add(key))
                pressed.Add(key);
            else if (!down)
                held.Remove(key);
        }

        /// <summary>Host side: a finger lifts at this screen point (origin bottom left) in the next frame.</summary>
        public static void Tap(float x, float y)
        {
            frameTouches = new[] { new Touch { position = new Vector2(x, y), phase = TouchPhase.Ended } };
        }

        public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key); }

        public static Touch[] touches { get { return (Touch[])frameTouches.Clone(); } }

        public static int touchCount { get { return frameTouches.Length; } }

        internal static void EndFrame()
        {
            pressed.Clear();
            frameTouches = new Touch[0];
        }

        /// <summary>Host side: sets an axis such as "Vertical" or "Horizontal", from -1 to 1.</summary>
        public static void SetAxis(string name, float value) { axes[name] = Mathf.Clamp(value, -1f, 1f); }

        public static float GetAxis(string axisName)
        {
            float value;
            return axes.TryGetValue(axisName, out value) ? value : 0f;
        }

        internal static void Reset()
        {
            held.Clear();
            EndFrame();
            axes.Clear();
        }
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 800;
        public static int height { get; internal set; } = 480;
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
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>The name of the scene the host has loaded; the host sets it.</summary>
        public static string loadedLevelName { get; set; } = "";

        /// <summary>Nothing is launched: the URL goes to the log.</summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }

        /// <summary>The player ends after this frame: OnApplicationQuit goes to every behaviour, then no frame runs.</summary>
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Host.Quit();
        }
    }

    /// <summary>Settings kept in one file under Application.persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, int> values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        internal static void Load()
        {
            values = new Dictionary<string, int>();
            if (File.Exists(FilePath))
                foreach (string[] line in File.ReadAllLines(FilePath).Select(l => l.Split('\t')))
                    values[Uri.UnescapeDataString(line[0])] = int.Parse(line[1], CultureInfo.InvariantCulture);
        }

        static Dictionary<string, int> Values
        {
            get
            {
                if (values == null)
                    Load();
                return values;
            }
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            File.WriteAllLines(FilePath, Values.Select(p => Uri.EscapeDataString(p.Key) + "\t" + p.Value.ToString(CultureInfo.InvariantCulture)));
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            int value;
            return Values.TryGetValue(key, out value) ? value : defaultValue;
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }

        public string text { get; private set; }
    }

    /// <summary>Loads files from the Resources folder beside the assembly: images as blank textures, the rest as text.</summary>
    public static class Resources
    {
        public static Object Load(string path)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").OrderBy(f => f).FirstOrDefault() : null;
            if (file == null)
                return null;
            Object asset = Path.GetExtension(file).ToLowerInvariant() == ".png" ? new Texture() : (Object)new TextAsset(File.ReadAllText(file));
            asset.name = Path.GetFileName(path);
            return asset;
        }
    }

    public static class Debug
    {
        /// <summary>Host side: every message logged, newest last.</summary>
        public static List<string> Messages { get; } = new List<string>();

        /// <summary>Host side: false keeps the console quiet.</summary>
        public static bool ToConsole = true;

        static void Write(string prefix, object message)
        {
            string text = prefix + message;
            lock (Messages)
                Messages.Add(text);
            if (ToConsole)
                Console.WriteLine(text);
        }

        public static void Log(object message) { Write("", message); }

        public static void LogWarning(object message) { Write("Warning: ", message); }

        public static void LogError(object message) { Write("Error: ", message); }

        /// <summary>Nothing is drawn.</summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public static class SystemInfo
    {
        /// <summary>This machine's memory in megabytes.</summary>
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20); } }
    }
}
