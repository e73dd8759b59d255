// Stand-in for the Unity engine (UnityEngine): Application (paths set by the host or a test),
// PlayerPrefs stored in a real file, Screen and QualitySettings as plain values, Debug to the console.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Application
    {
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
        private static Dictionary<string, object> s_values;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
        }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (s_values == null)
                {
                    s_values = new Dictionary<string, object>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8))
                        {
                            string[] parts = line.Split('\t');
                            if (parts.Length == 3)
                            {
                                string key = Unescape(parts[0]);
                                string value = Unescape(parts[2]);
                                s_values[key] = parts[1] == "i" ? int.Parse(value, CultureInfo.InvariantCulture)
                                    : parts[1] == "f" ? float.Parse(value, CultureInfo.InvariantCulture) : (object)value;
                            }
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
            return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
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
            foreach (KeyValuePair<string, object> pair in Values)
            {
                string type = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
                string value = pair.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
                sb.Append(Escape(pair.Key)).Append('\t').Append(type).Append('\t').Append(Escape(value)).Append('\n');
            }
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, sb.ToString(), new UTF8Encoding(false));
        }

        private static void Set(string key, object value)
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
