// Stand-in for DOTween (DG.Tweening): tweens (a Tweener eases one value along its Ease curve, a Sequence
// runs appended tweens, intervals and callbacks in order) and the extension methods chained on them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        // Slack for float time sums: 60 frames of 1/60 s reach a step at 1 s on the 60th frame.
        internal const float Epsilon = 0.0001f;

        internal object m_Id;
        internal object m_Target;
        internal Ease m_Ease;
        internal TweenCallback m_OnComplete;
        internal float m_Duration;
        internal bool m_Active = true;
        internal bool m_Playing = true;
        internal bool m_Nested;
        private float m_Elapsed;
        private bool m_Completed;

        internal Tween(Ease ease, float duration)
        {
            m_Ease = ease;
            m_Duration = duration;
            DOTween.Add(this);
        }

        internal bool TargetGone
        {
            get { return m_Target is UnityEngine.Object o && o == null; }
        }

        internal bool Matches(object targetOrId)
        {
            return targetOrId != null && ((m_Id != null && targetOrId.Equals(m_Id)) || (m_Target != null && targetOrId.Equals(m_Target)));
        }

        // Sets the eased state for the fraction (0..1) of the duration reached.
        internal abstract void Apply(float fraction);

        // A root tween's frame: it plays on from the first tick after its creation and dies at its end.
        internal void Tick(float deltaTime)
        {
            if (!m_Active || !m_Playing)
            {
                return;
            }
            if (TargetGone)
            {
                DoKill(false);
                return;
            }
            Goto(m_Elapsed + deltaTime);
            if (m_Completed)
            {
                DoKill(false);
            }
        }

        // Moves forward to the given time since the start; reaching the end completes the tween.
        internal void Goto(float elapsed)
        {
            if (m_Completed || !m_Active)
            {
                return;
            }
            m_Elapsed = Math.Max(0f, elapsed);
            bool end = m_Elapsed >= m_Duration - Epsilon;
            Apply(end ? 1f : Evaluate(m_Ease, m_Elapsed / m_Duration));
            if (end && m_Active && !m_Completed)
            {
                m_Completed = true;
                Invoke(m_OnComplete);
            }
        }

        internal void DoKill(bool complete)
        {
            if (!m_Active)
            {
                return;
            }
            if (complete)
            {
                Goto(m_Duration);
            }
            m_Active = false;
            m_Playing = false;
            DOTween.Remove(this);
        }

        // As DOTween's safe mode: an error in a callback is logged and the tweens go on.
        internal static void Invoke(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogWarning("DOTween: an error inside a tween callback was taken care of > " + e);
            }
        }

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return -t * (t - 2f);
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: t -= 1f; return t * t * t + 1f;
                case Ease.InOutCubic:
                    if (t < 0.5f)
                    {
                        return 4f * t * t * t;
                    }
                    t = 2f * t - 2f;
                    return 0.5f * (t * t * t + 2f);
                case Ease.OutExpo: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
                case Ease.OutBack: t -= 1f; return t * t * (2.70158f * t + 1.70158f) + 1f;
                case Ease.InBounce: return 1f - OutBounce(1f - t);
                case Ease.OutBounce: return OutBounce(t);
                default: return t;
            }
        }

        private static float OutBounce(float t)
        {
            if (t < 1f / 2.75f)
            {
                return 7.5625f * t * t;
            }
            if (t < 2f / 2.75f)
            {
                t -= 1.5f / 2.75f;
                return 7.5625f * t * t + 0.75f;
            }
            if (t < 2.5f / 2.75f)
            {
                t -= 2.25f / 2.75f;
                return 7.5625f * t * t + 0.9375f;
            }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }
    }

    // One value eased from what the getter gives when the tween starts (not when it is made) to the end.
    public sealed class Tweener : Tween
    {
        private readonly Action m_Startup;
        private readonly Action<float> m_Apply;
        private bool m_Started;

        /// <summary>
        /// In this stub every Tweener starts with the fixed ease OutQuad. That matches DOTween's
        /// default, but DOTween reads its starting ease from the settable DOTween.defaultEaseType.
        /// </summary>
        internal Tweener(float duration, object target, Action startup, Action<float> apply) : base(Ease.OutQuad, duration)
        {
            m_Target = target;
            m_Startup = startup;
            m_Apply = apply;
        }

        internal override void Apply(float fraction)
        {
            if (TargetGone)
            {
                return;
            }
            try
            {
                if (!m_Started)
                {
                    m_Started = true;
                    m_Startup();
                }
                m_Apply(fraction);
            }
            catch (Exception e)
            {
                Debug.LogWarning("DOTween: target or field is missing/null, tween killed > " + e.Message);
                DoKill(false);
            }
        }
    }

    public sealed class Sequence : Tween
    {
        private class Step
        {
            public float Start;
            public Tween Tween;
            public TweenCallback Callback;
            public bool Fired;
        }

        private readonly List<Step> m_Steps = new List<Step>();
        private bool m_Locked;

        internal Sequence() : base(Ease.Linear, 0f)
        {
        }

        // The appended tween is owned by the sequence from now on (it no longer ticks on its own).
        public Sequence Append(Tween t)
        {
            if (t != null && t.m_Active && !t.m_Nested && CanAdd())
            {
                t.m_Nested = true;
                DOTween.Remove(t);
                m_Steps.Add(new Step { Start = m_Duration, Tween = t });
                m_Duration += t.m_Duration;
            }
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            if (CanAdd())
            {
                m_Duration += interval;
            }
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            if (CanAdd())
            {
                m_Steps.Add(new Step { Start = m_Duration, Callback = callback });
            }
            return this;
        }

        private bool CanAdd()
        {
            if (m_Locked)
            {
                Debug.LogWarning("DOTween: a Sequence that has started is locked; nothing can be added to it");
            }
            return m_Active && !m_Locked;
        }

        internal override void Apply(float fraction)
        {
            m_Locked = true;
            float position = fraction * m_Duration;
            foreach (Step step in m_Steps)
            {
                if (step.Start > position + Epsilon)
                {
                    return;
                }
                if (step.Tween != null)
                {
                    step.Tween.Goto(position - step.Start);
                }
                else if (!step.Fired)
                {
                    step.Fired = true;
                    Invoke(step.Callback);
                }
                if (!m_Active)
                {
                    return;
                }
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null)
            {
                t.m_Ease = ease;
            }
            return t;
        }

        public static T SetId<T>(this T t, object id) where T : Tween
        {
            if (t != null)
            {
                t.m_Id = id;
            }
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null)
            {
                t.m_OnComplete = action;
            }
            return t;
        }
    }

    // As DOTween's, these take a null or dead tween quietly.
    public static class TweenExtensions
    {
        public static bool IsActive(this Tween t)
        {
            return t != null && t.m_Active;
        }

        public static void Kill(this Tween t, bool complete = false)
        {
            if (t != null)
            {
                t.DoKill(complete);
            }
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && t.m_Active)
            {
                t.m_Playing = true;
            }
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null)
            {
                t.m_Playing = false;
            }
            return t;
        }

        public static bool IsPlaying(this Tween t)
        {
            return t != null && t.m_Active && t.m_Playing;
        }
    }
}
