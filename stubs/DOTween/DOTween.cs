// Stand-in for DOTween (DG.Tweening): the DOTween entry points (Init, To, Sequence, Kill, KillAll,
// IsTweening), the Ease enum, the delegates, and the hidden component whose Update advances every tween.
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        InOutSine,
        InQuad,
        OutQuad,
        InCubic,
        OutCubic,
        InOutCubic,
        OutExpo,
        OutBack,
        InBounce,
        OutBounce
    }

    public static class DOTween
    {
        private static readonly List<Tween> s_Tweens = new List<Tween>();
        private static DOTweenComponent s_Ticker;

        public static void Init()
        {
            CheckTicker(true);
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float from = 0f;
            return new Tweener(duration, null, () => from = getter(), e => setter(from + (endValue - from) * e));
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            Color from = default(Color);
            return new Tweener(duration, null, () => from = getter(), e => setter(new Color(
                from.r + (endValue.r - from.r) * e, from.g + (endValue.g - from.g) * e,
                from.b + (endValue.b - from.b) * e, from.a + (endValue.a - from.a) * e)));
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        // Kills the tweens with this id or target (completing them first if asked); returns how many.
        public static int Kill(object targetOrId, bool complete = false)
        {
            return KillWhere(t => t.Matches(targetOrId), complete);
        }

        public static int KillAll(bool complete = false)
        {
            return KillWhere(t => true, complete);
        }

        public static bool IsTweening(object targetOrId)
        {
            CheckTicker(false);
            return s_Tweens.Exists(t => t.m_Active && t.Matches(targetOrId));
        }

        private static int KillWhere(System.Predicate<Tween> match, bool complete)
        {
            CheckTicker(false);
            int count = 0;
            foreach (Tween t in s_Tweens.ToArray())
            {
                if (t.m_Active && match(t))
                {
                    t.DoKill(complete);
                    count++;
                }
            }
            return count;
        }

        internal static void Add(Tween t)
        {
            CheckTicker(true);
            s_Tweens.Add(t);
        }

        internal static void Remove(Tween t)
        {
            s_Tweens.Remove(t);
        }

        internal static void Update(float deltaTime)
        {
            foreach (Tween t in s_Tweens.ToArray())
            {
                t.Tick(deltaTime);
            }
        }

        // The ticker dies with an engine reset (EngineLoop.Reset): its tweens are dropped with it.
        private static void CheckTicker(bool create)
        {
            if (s_Ticker != null)
            {
                return;
            }
            s_Tweens.Clear();
            if (create)
            {
                GameObject go = new GameObject("[DOTween]");
                go.hideFlags = HideFlags.HideInHierarchy;
                UnityEngine.Object.DontDestroyOnLoad(go);
                s_Ticker = go.AddComponent<DOTweenComponent>();
            }
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    // Sits on the hidden "[DOTween]" object and advances all tweens by the frame's game time.
    public class DOTweenComponent : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Update(Time.deltaTime);
        }
    }
}
