// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes are built by builders the host
// registers (stand-in only); loading unloads the scene's objects, builds, sends OnLevelWasLoaded.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }

        public int buildIndex { get; internal set; }
    }

    /// <summary>
    /// Queues one load by build index. RunPendingLoad waits while allowSceneActivation is false,
    /// then unloads the current objects, runs the builder, broadcasts OnLevelWasLoaded and
    /// completes any async operation.
    /// </summary>
    public static class SceneManager
    {
        private static readonly List<KeyValuePair<string, Action>> s_scenes = new List<KeyValuePair<string, Action>>();
        private static Scene s_active = new Scene { name = "", buildIndex = -1 };
        private static int s_pending = -1;
        private static AsyncOperation s_pendingOp;

        // Stand-in only: `build` creates the scene's objects; scenes get build indexes in registration order.
        public static void RegisterScene(string name, Action build)
        {
            int index = IndexOf(name);
            if (index >= 0)
            {
                s_scenes[index] = new KeyValuePair<string, Action>(name, build);
            }
            else
            {
                s_scenes.Add(new KeyValuePair<string, Action>(name, build));
            }
        }

        public static Scene GetActiveScene()
        {
            return s_active;
        }

        public static void LoadScene(string sceneName)
        {
            Request(IndexOf(sceneName), sceneName, null);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation();
            // An unknown scene still gets back an operation, which never completes, unlike Unity,
            // which returns null.
            Request(IndexOf(sceneName), sceneName, op);
            return op;
        }

        private static int IndexOf(string name)
        {
            return s_scenes.FindIndex(s => s.Key == name);
        }

        private static void Request(int index, string name, AsyncOperation op)
        {
            if (index < 0 || index >= s_scenes.Count)
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            s_pending = index;
            s_pendingOp = op;
            if (op != null)
            {
                op.progress = 0.9f;
            }
        }

        // Called by EngineLoop at the end of each frame.
        internal static void RunPendingLoad()
        {
            if (s_pending < 0 || (s_pendingOp != null && !s_pendingOp.allowSceneActivation))
            {
                return;
            }
            int index = s_pending;
            AsyncOperation op = s_pendingOp;
            s_pending = -1;
            s_pendingOp = null;
            EngineLoop.UnloadScene();
            s_active = new Scene { name = s_scenes[index].Key, buildIndex = index };
            Debug.Log("[Scene] " + s_active.name);
            s_scenes[index].Value?.Invoke();
            EngineLoop.BroadcastLevelLoaded(index);
            op?.Complete();
        }

        internal static void ResetAll()
        {
            s_scenes.Clear();
            s_active = new Scene { name = "", buildIndex = -1 };
            s_pending = -1;
            s_pendingOp = null;
        }
    }
}
