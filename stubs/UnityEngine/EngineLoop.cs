// Stand-in for the Unity engine (UnityEngine): the frame loop that the host and tests drive
// (EngineLoop, stand-in only), the object registry, messages by reflection, coroutines, Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public static float FixedStep = 1f / 60f;
        public static bool QuitRequested;

        internal static int s_cloning;
        internal static int s_assetDepth;
        private static readonly List<GameObject> s_objects = new List<GameObject>();
        private static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        private static readonly List<KeyValuePair<Object, float>> s_destroyQueue = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();

        // Runs one frame: Start, Update, coroutines, LateUpdate, destroys, scene load.
        public static void Step()
        {
            // Step advances time by the fixed FixedStep each frame, so deltaTime is always
            // FixedStep times timeScale. In Unity, deltaTime is the measured frame time instead.
            // Step also never sends FixedUpdate, which Unity calls on its physics time step.
            Time.Advance(FixedStep);
            Input.NewFrame();
            List<MonoBehaviour> behaviours = LiveBehaviours();
            foreach (MonoBehaviour b in behaviours)
            {
                if (!b.m_started && b.m_enableSent && !b.m_destroyed)
                {
                    b.m_started = true;
                    Send(b, "Start");
                }
            }
            foreach (MonoBehaviour b in behaviours)
            {
                if (b.m_started && b.m_enableSent && !b.m_destroyed)
                {
                    Send(b, "Update");
                }
            }
            ResumeCoroutines();
            foreach (MonoBehaviour b in behaviours)
            {
                if (b.m_started && b.m_enableSent && !b.m_destroyed)
                {
                    Send(b, "LateUpdate");
                }
            }
            RunDestroyQueue();
            SceneManagement.SceneManager.RunPendingLoad();
        }

        // Forgets every object, scene, prefab, factory, builder, time, input, PlayerPrefs and the quit flag.
        public static void Reset()
        {
            foreach (GameObject go in s_objects)
            {
                Forget(go);
            }
            s_objects.Clear();
            s_coroutines.Clear();
            s_destroyQueue.Clear();
            s_cloning = 0;
            s_assetDepth = 0;
            QuitRequested = false;
            Time.ResetAll();
            Input.ResetAll();
            Resources.ResetAll();
            SceneManagement.SceneManager.ResetAll();
            PlayerPrefs.ResetAll();
        }

        // Marks an object and its components destroyed (Unity-null) without any message.
        internal static void Forget(GameObject go)
        {
            foreach (Component c in go.m_components)
            {
                c.m_destroyed = true;
            }
            go.m_destroyed = true;
        }

        internal static void Register(GameObject go)
        {
            if (s_assetDepth > 0)
            {
                go.m_isAsset = true;
            }
            else
            {
                s_objects.Add(go);
            }
        }

        internal static List<GameObject> SceneObjects()
        {
            return new List<GameObject>(s_objects);
        }

        internal static IEnumerable<Object> FindAll(Type type)
        {
            foreach (GameObject go in SceneObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    yield return go;
                }
                foreach (Component c in go.m_components.ToArray())
                {
                    if (!c.m_destroyed && type.IsInstanceOfType(c))
                    {
                        yield return c;
                    }
                }
            }
        }

        private static List<MonoBehaviour> LiveBehaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in s_objects)
            {
                foreach (Component c in go.m_components)
                {
                    if (c is MonoBehaviour mb && mb.m_enableSent)
                    {
                        list.Add(mb);
                    }
                }
            }
            return list;
        }

        // Messages

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (!s_methods.TryGetValue((type, name), out MethodInfo found))
            {
                for (Type t = type; t != null && t != typeof(Object) && found == null; t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
                        {
                            if (found == null || m.GetParameters().Length == 0)
                            {
                                found = m;
                            }
                        }
                    }
                }
                s_methods[(type, name)] = found;
            }
            return found;
        }

        private static MethodInfo FindMessage(Type type, string name)
        {
            MethodInfo m = FindMethod(type, name);
            return m != null && m.DeclaringType != typeof(MonoBehaviour) ? m : null;
        }

        // Sends a message; without an argument it only reaches a parameterless method. A message that
        // returns an IEnumerator (`IEnumerator Start()`) runs as a coroutine.
        internal static void Send(MonoBehaviour target, string name, object arg = null, bool withArg = false)
        {
            MethodInfo m = FindMessage(target.GetType(), name);
            if (m == null)
            {
                return;
            }
            ParameterInfo[] ps = m.GetParameters();
            if (ps.Length > 0 && !withArg)
            {
                return;
            }
            object result = Call(target, m, ps.Length == 0 ? null : new object[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) });
            if (result is IEnumerator routine)
            {
                StartCoroutine(target, routine, name);
            }
        }

        // Calls a script method; an exception is logged and the frame goes on, as in Unity.
        private static object Call(MonoBehaviour target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        // Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                return null;
            }
            if (owner.m_gameObject == null || !owner.m_gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(owner, routine, methodName);
            s_coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine co in s_coroutines)
            {
                if (co.m_owner == owner && (match == null || match(co)))
                {
                    co.m_done = true;
                }
            }
            s_coroutines.RemoveAll(c => c.m_done);
        }

        private static void Advance(Coroutine co)
        {
            bool more;
            try
            {
                more = co.m_routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (co.m_done)
            {
                return;
            }
            if (!more)
            {
                Finish(co);
                return;
            }
            object wait = co.m_routine.Current;
            co.m_yieldFrame = Time.frameCount;
            if (wait is WaitForSeconds w)
            {
                co.m_resumeTime = Time.time + w.m_seconds;
            }
            else if (wait is IEnumerator e && !(wait is CustomYieldInstruction))
            {
                wait = StartCoroutine(co.m_owner, e, null);
            }
            co.m_wait = wait;
            if (wait is Coroutine child && !child.m_done)
            {
                child.m_waiter = co;
            }
        }

        private static void Finish(Coroutine co)
        {
            co.m_done = true;
            s_coroutines.Remove(co);
            Coroutine waiter = co.m_waiter;
            if (waiter != null && !waiter.m_done && waiter.m_wait == co)
            {
                Advance(waiter);
            }
        }

        private static bool Ready(Coroutine co)
        {
            bool nextFrame = Time.frameCount > co.m_yieldFrame;
            switch (co.m_wait)
            {
                case null:
                    return nextFrame;
                case WaitForSeconds _:
                    return nextFrame && Time.time >= co.m_resumeTime;
                case CustomYieldInstruction custom:
                    return nextFrame && !custom.keepWaiting;
                case AsyncOperation op:
                    return op.isDone;
                case Coroutine child:
                    return child.m_done && nextFrame;
                default:
                    return nextFrame;
            }
        }

        private static void ResumeCoroutines()
        {
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                if (!co.m_done && !co.m_owner.m_destroyed && Ready(co))
                {
                    Advance(co);
                }
            }
        }

        // Destroy

        internal static void QueueDestroy(Object obj, float delay)
        {
            s_destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        private static void RunDestroyQueue()
        {
            foreach (KeyValuePair<Object, float> entry in s_destroyQueue.ToArray())
            {
                if (entry.Value <= Time.time || entry.Value - Time.time < FixedStep * 0.001f)
                {
                    s_destroyQueue.Remove(entry);
                    if (!Object.IsNull(entry.Key))
                    {
                        DestroyNow(entry.Key);
                    }
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                List<GameObject> tree = new List<GameObject>();
                CollectTree(go, tree);
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.m_components.ToArray())
                    {
                        if (c is MonoBehaviour mb && mb.m_enableSent)
                        {
                            mb.m_enableSent = false;
                            Send(mb, "OnDisable");
                        }
                    }
                }
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.m_components.ToArray())
                    {
                        DestroyComponent(c);
                    }
                    g.m_destroyed = true;
                }
                go.transform.m_parent?.m_children.Remove(go.transform);
                go.transform.m_parent = null;
                s_objects.RemoveAll(g => g.m_destroyed);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.m_gameObject?.m_components.Remove(c);
            }
            else
            {
                obj.m_destroyed = true;
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c.m_destroyed)
            {
                return;
            }
            if (c is MonoBehaviour mb && !mb.m_gameObject.m_isAsset)
            {
                if (mb.m_enableSent)
                {
                    mb.m_enableSent = false;
                    Send(mb, "OnDisable");
                }
                StopCoroutines(mb, null);
                if (mb.m_awoken)
                {
                    Send(mb, "OnDestroy");
                }
            }
            c.m_destroyed = true;
        }

        private static void CollectTree(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform child in go.transform.m_children)
            {
                CollectTree(child.gameObject, list);
            }
        }

        // Scene unload: destroys every scene root not kept by DontDestroyOnLoad.
        internal static void UnloadScene()
        {
            foreach (GameObject go in SceneObjects())
            {
                if (!go.m_destroyed && go.transform.m_parent == null && !go.m_dontDestroyOnLoad)
                {
                    DestroyNow(go);
                }
            }
        }

        internal static void BroadcastLevelLoaded(int index)
        {
            foreach (GameObject go in SceneObjects())
            {
                if (!go.m_destroyed && go.activeInHierarchy)
                {
                    foreach (Component c in go.m_components.ToArray())
                    {
                        if (c is MonoBehaviour mb && !mb.m_destroyed)
                        {
                            Send(mb, "OnLevelWasLoaded", index, true);
                        }
                    }
                }
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }

        public static float time { get; private set; }

        public static float timeScale { get; set; } = 1f;

        public static float unscaledDeltaTime { get; private set; }

        public static float unscaledTime { get; private set; }

        /// <summary>
        /// The frame loop here never reads this value, so changing it changes no step. In Unity,
        /// fixedDeltaTime sets the interval for FixedUpdate and physics.
        /// </summary>
        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static int frameCount { get; private set; }

        internal static void Advance(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            unscaledTime += step;
            deltaTime = step * timeScale;
            time += deltaTime;
        }

        internal static void ResetAll()
        {
            deltaTime = 0f;
            time = 0f;
            unscaledDeltaTime = 0f;
            unscaledTime = 0f;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
        }
    }
}
