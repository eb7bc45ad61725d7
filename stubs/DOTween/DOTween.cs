// Replacement for DOTween (DG.Tweening.DOTween): makes sequences and tweens of any value through a
// getter and a setter.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Sequence Sequence()
        {
            return new Sequence();
        }

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new TweenerCore<float, float, FloatOptions>(getter, setter, endValue, duration, v => v, Lerp);
        }

        /// <summary>
        /// The int overload is typed as Tweener in this stub, while DOTween returns
        /// TweenerCore&lt;int, int, NoOptions&gt;, so callers here reach no TweenerCore members
        /// through it.
        /// </summary>
        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return new TweenerCore<int, int, NoOptions>(getter, setter, endValue, duration, v => v,
                (s, e, k) => (int)System.Math.Round(s + (e - s) * k));
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return new TweenerCore<Vector2, Vector2, VectorOptions>(getter, setter, endValue, duration, v => v,
                (s, e, k) => new Vector2(Lerp(s.x, e.x, k), Lerp(s.y, e.y, k)));
        }

        // The value at eased fraction k from s to e; exactly e at 1.
        internal static float Lerp(float s, float e, float k)
        {
            return k == 1 ? e : s + (e - s) * k;
        }

        internal static Vector3 Lerp(Vector3 s, Vector3 e, float k)
        {
            return new Vector3(Lerp(s.x, e.x, k), Lerp(s.y, e.y, k), Lerp(s.z, e.z, k));
        }

        internal static Color Lerp(Color s, Color e, float k)
        {
            return new Color(Lerp(s.r, e.r, k), Lerp(s.g, e.g, k), Lerp(s.b, e.b, k), Lerp(s.a, e.a, k));
        }

        internal static float Snap(float v, bool snapping)
        {
            return snapping ? (float)System.Math.Round(v) : v;
        }
    }
}
