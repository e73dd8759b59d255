// Stand-in for DOTween (DG.Tweening): the tween shortcuts the game calls on Transform and Material.
// Their target is the object: when it is destroyed the tween stops.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        private const int AllAxes = -1;

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Move(target, endValue, duration, AllAxes, snapping);
        }

        public static Tweener DOMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Move(target, new Vector3(0f, 0f, endValue), duration, 2, snapping);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return LocalMove(target, endValue, duration, AllAxes, snapping);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return LocalMove(target, new Vector3(endValue, 0f, 0f), duration, 0, snapping);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return LocalMove(target, new Vector3(0f, endValue, 0f), duration, 1, snapping);
        }

        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return LocalMove(target, new Vector3(0f, 0f, endValue), duration, 2, snapping);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Scale(target, endValue, duration, AllAxes);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return Scale(target, new Vector3(endValue, endValue, endValue), duration, AllAxes);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return Scale(target, new Vector3(endValue, 0f, 0f), duration, 0);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return Scale(target, new Vector3(0f, endValue, 0f), duration, 1);
        }

        public static Tweener DOColor(this Material target, Color endValue, float duration)
        {
            Tweener t = DOTween.To(() => target.color, c => target.color = c, endValue, duration);
            t.m_Target = target;
            return t;
        }

        private static Tweener Move(Transform target, Vector3 endValue, float duration, int axis, bool snapping)
        {
            return Vector(target, () => target.position, v => target.position = v, endValue, duration, axis, snapping);
        }

        private static Tweener LocalMove(Transform target, Vector3 endValue, float duration, int axis, bool snapping)
        {
            return Vector(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, axis, snapping);
        }

        private static Tweener Scale(Transform target, Vector3 endValue, float duration, int axis)
        {
            return Vector(target, () => target.localScale, v => target.localScale = v, endValue, duration, axis, false);
        }

        // Eases the axis given (0 x, 1 y, 2 z) or all three; the other axes keep their live values.
        private static Tweener Vector(Transform target, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration, int axis, bool snapping)
        {
            Vector3 from = default(Vector3);
            return new Tweener(duration, target, () => from = getter(), e =>
            {
                Vector3 v = getter();
                if (axis == AllAxes || axis == 0)
                {
                    v.x = Lerp(from.x, endValue.x, e, snapping);
                }
                if (axis == AllAxes || axis == 1)
                {
                    v.y = Lerp(from.y, endValue.y, e, snapping);
                }
                if (axis == AllAxes || axis == 2)
                {
                    v.z = Lerp(from.z, endValue.z, e, snapping);
                }
                setter(v);
            });
        }

        private static float Lerp(float from, float to, float e, bool snapping)
        {
            float value = from + (to - from) * e;
            return snapping ? (float)Math.Round(value) : value;
        }
    }
}
