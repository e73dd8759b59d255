// Stand-in for the Unity engine (UnityEngine): Application (paths set by the host or a test),
// PlayerPrefs stored in a real file, Screen and QualitySettings as plain values, Debug to the console.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>
        /// Both paths default under the temp folder until SetPaths, unlike Unity, whose persistent
        /// path is a per-company and per-product folder.
        /// </summary>
        private static string s_dataPath = Path.Combine(Path.GetTempPath(), "UnityStandIn", "Data");
        private static string s_persistentDataPath = Path.Combine(Path.GetTempPath(), "UnityStandIn", "Persistent");

        // Stand-in only: where the game's data and saves go.
        public static void SetPaths(string dataPath, string persistentDataPath)
        {
            s_dataPath = dataPath;
            s_persistentDataPath = persistentDataPath;
            PlayerPrefs.ResetAll();
        }

        public static string dataPath
        {
            get { return s_dataPath; }
        }

        public static string persistentDataPath
        {
            get { return s_persistentDataPath; }
        }

        public static void Quit()
        {
            EngineLoop.QuitRequested = true;
        }
    }

    // Each Set/Delete writes `<persistentDataPath>/PlayerPrefs.txt`: one `key<TAB>type<TAB>value` a line.
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> s_values;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
        }

        // One line a key: the key and its value, tab-separated.
        private static Dictionary<string, string> Values
        {
            get
            {
                if (s_values == null)
                {
                    s_values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8))
                        {
                            string[] parts = line.Split('\t');
                            if (parts.Length == 2)
                                s_values[Unescape(parts[0])] = Unescape(parts[1]);
                        }
                    }
                }
                return s_values;
            }
        }

        public static void SetString(string key, string value)
        {
            Set(key, value ?? "");
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out string v) ? v : defaultValue;
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
            Save();
        }

        public static void Save()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, string> pair in Values)
                sb.Append(Escape(pair.Key)).Append('\t').Append(Escape(pair.Value)).Append('\n');
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, sb.ToString(), new UTF8Encoding(false));
        }

        private static void Set(string key, string value)
        {
            Values[key] = value;
            Save();
        }

        private static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        private static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char c = s[++i];
                    sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
                }
                else
                {
                    sb.Append(s[i]);
                }
            }
            return sb.ToString();
        }

        internal static void ResetAll()
        {
            s_values = null;
        }
    }

    public struct Resolution
    {
        public int width { get; set; }

        public int height { get; set; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;

        public static int height { get; private set; } = 1080;

        public static bool fullScreen { get; set; } = true;

        public static Resolution currentResolution
        {
            get { return new Resolution { width = width, height = height }; }
        }

        /// <summary>
        /// The new size shows at once here, where Unity applies a resolution switch when the
        /// current frame ends, so width and height read the new values in the same frame.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    // Writes through the settable Output (the console by default).
    public static class Debug
    {
        public static Action<string> Output = Console.WriteLine;

        public static void Log(object message)
        {
            Output(Text(message));
        }

        public static void LogWarning(object message)
        {
            Output("Warning: " + Text(message));
        }

        public static void LogError(object message)
        {
            Output("Error: " + Text(message));
        }

        public static void LogException(Exception exception)
        {
            Output("Exception: " + exception);
        }

        private static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }
    }
}
