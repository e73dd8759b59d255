// Stand-in for the Unity engine (UnityEngine): Resources.Load from prefab factories the host registers
// (stand-in only), text files under Resources.Root, and blank placeholders for art; TextAsset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Resolves Load requests in turn: a registered factory's prefab, built once and cached, then a
    /// text file under Root, then a blank art object cached per type and path; anything else gives
    /// null. ResetAll drops every cached asset and every factory.
    /// </summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Func<GameObject>> s_factories = new Dictionary<string, Func<GameObject>>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, Object> s_assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

        // Stand-in only: the prefab for `path` is made by `factory`, once, the first time it is loaded.
        public static void RegisterFactory(string path, Func<GameObject> factory)
        {
            s_factories[Normalize(path)] = factory;
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            path = Normalize(path);
            GameObject prefab = LoadPrefab(path);
            if (prefab != null)
            {
                if (systemTypeInstance.IsAssignableFrom(typeof(GameObject)))
                {
                    return prefab;
                }
                return typeof(Component).IsAssignableFrom(systemTypeInstance) ? prefab.GetComponent(systemTypeInstance) : null;
            }
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                TextAsset text = LoadText(path);
                if (text != null)
                {
                    return text;
                }
            }
            if (IsArt(systemTypeInstance))
            {
                string key = systemTypeInstance.Name + ":" + path;
                if (!s_assets.TryGetValue(key, out Object art))
                {
                    // A missing texture, sprite, material or audio clip still gives a new blank
                    // object here, unlike Unity, which returns null when no asset is at the path.
                    art = (Object)Activator.CreateInstance(systemTypeInstance, true);
                    art.name = Path.GetFileName(path);
                    s_assets[key] = art;
                }
                return art;
            }
            return null;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // This completes at once and releases no assets, unlike Unity, which unloads
            // unreferenced assets over later frames.
            AsyncOperation op = new AsyncOperation();
            op.Complete();
            return op;
        }

        internal static void ResetAll()
        {
            foreach (Object asset in s_assets.Values)
            {
                if (asset is GameObject go)
                {
                    foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
                    {
                        EngineLoop.Forget(t.gameObject);
                    }
                }
                else if (asset != null)
                {
                    asset.m_destroyed = true;
                }
            }
            s_factories.Clear();
            s_assets.Clear();
        }

        private static string Normalize(string path)
        {
            return path.Replace('\\', '/').Trim('/');
        }

        private static bool IsArt(Type type)
        {
            return typeof(Texture).IsAssignableFrom(type) || typeof(Sprite).IsAssignableFrom(type)
                || typeof(Material).IsAssignableFrom(type) || typeof(AudioClip).IsAssignableFrom(type);
        }

        // Factory objects are assets: not in the scene, no messages, never updated.
        private static GameObject LoadPrefab(string path)
        {
            if (s_assets.TryGetValue(path, out Object asset))
            {
                return (GameObject)asset;
            }
            if (!s_factories.TryGetValue(path, out Func<GameObject> factory))
            {
                return null;
            }
            EngineLoop.s_assetDepth++;
            GameObject prefab;
            try
            {
                prefab = factory();
            }
            finally
            {
                EngineLoop.s_assetDepth--;
            }
            s_assets[path] = prefab;
            return prefab;
        }

        // `<Root>/<path>.<any extension>`, file names matched without regard to case.
        private static TextAsset LoadText(string path)
        {
            string full = Path.Combine(Root, path);
            string dir = Path.GetDirectoryName(full);
            string name = Path.GetFileName(full);
            if (!Directory.Exists(dir))
            {
                dir = FindDirectory(path);
                if (dir == null)
                {
                    return null;
                }
            }
            foreach (string file in Directory.GetFiles(dir))
            {
                if (string.Equals(Path.GetFileNameWithoutExtension(file), name, StringComparison.OrdinalIgnoreCase) && !file.EndsWith(".meta") && !file.EndsWith(".cs"))
                {
                    return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
                }
            }
            return null;
        }

        private static string FindDirectory(string path)
        {
            string dir = Root;
            string[] parts = path.Split('/');
            for (int i = 0; i < parts.Length - 1; i++)
            {
                if (!Directory.Exists(dir))
                {
                    return null;
                }
                string next = null;
                foreach (string d in Directory.GetDirectories(dir))
                {
                    if (string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase))
                    {
                        next = d;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                dir = next;
            }
            return Directory.Exists(dir) ? dir : null;
        }
    }

    public class TextAsset : Object
    {
        private readonly byte[] m_bytes;

        public TextAsset() : this("")
        {
        }

        public TextAsset(string text)
        {
            m_bytes = Encoding.UTF8.GetBytes(text);
        }

        internal TextAsset(byte[] bytes)
        {
            m_bytes = bytes;
        }

        public string text
        {
            get { return new UTF8Encoding(false).GetString(m_bytes).TrimStart('\uFEFF'); }
        }

        public override string ToString()
        {
            return text;
        }
    }
}
