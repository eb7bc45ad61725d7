// Replacement for DOTween (DG.Tweening.ShortcutExtensions): the Transform tweens of position,
// rotation (Euler angles), scale, punches and paths.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1, bool snapping = false)
        {
            return Punch(target, () => target.localPosition, v => target.localPosition = v, punch, duration, vibrato, elasticity, snapping);
        }

        public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            return Punch(target, () => target.localEulerAngles, v => target.localEulerAngles = v, punch, duration, vibrato, elasticity, false);
        }

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            return Punch(target, () => target.localScale, v => target.localScale = v, punch, duration, vibrato, elasticity, false);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration, mode);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            // DOTween tweens the world rotation (Transform.rotation) as a quaternion; this stub
            // instead adds the parents' local Euler angles to the target's own, and that sum gives
            // the world angles only when every rotation in the chain turns about the same single
            // axis.
            return Rotate(target, () => target.localEulerAngles + ParentAngles(target), v => target.localEulerAngles = v - ParentAngles(target), endValue, duration, mode);
        }

        /// <summary>
        /// This stub ignores pathMode, resolution and gizmoColor, and it is typed as Tweener, while
        /// DOTween returns TweenerCore&lt;Vector3, Path, PathOptions&gt; and uses resolution to
        /// measure curved paths so that the target moves at a constant speed along the curve. Here
        /// the straight distances between points set the timing, so the speed along a CatmullRom
        /// curve varies within each segment.
        /// </summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            TweenerCore<Vector3, Vector3, NoOptions> tween = new TweenerCore<Vector3, Vector3, NoOptions>(() => target.position, v => target.position = v,
                path[path.Length - 1], duration, v => v, (s, e, k) => PathPoint(s, path, k, pathType));
            tween.target = target;
            return tween;
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Move(target, () => target.localPosition, v => target.localPosition = v, endValue, duration,
                (s, e, k) => new Vector3(Value(s.x, e.x, k, snapping), Value(s.y, e.y, k, snapping), Value(s.z, e.z, k, snapping)));
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Move(target, () => target.localPosition, v => target.localPosition = v, new Vector3(0, endValue, 0), duration,
                (s, e, k) => { Vector3 v = target.localPosition; v.y = Value(s.y, e.y, k, snapping); return v; });
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Move(target, () => target.position, v => target.position = v, endValue, duration,
                (s, e, k) => new Vector3(Value(s.x, e.x, k, snapping), Value(s.y, e.y, k, snapping), Value(s.z, e.z, k, snapping)));
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Move(target, () => target.position, v => target.position = v, new Vector3(endValue, 0, 0), duration,
                (s, e, k) => { Vector3 v = target.position; v.x = Value(s.x, e.x, k, snapping); return v; });
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Move(target, () => target.position, v => target.position = v, new Vector3(0, endValue, 0), duration,
                (s, e, k) => { Vector3 v = target.position; v.y = Value(s.y, e.y, k, snapping); return v; });
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
        {
            return Move(target, () => target.localScale, v => target.localScale = v, new Vector3(endValue, endValue, endValue), duration, DOTween.Lerp);
        }

        private static float Value(float s, float e, float k, bool snapping)
        {
            return DOTween.Snap(DOTween.Lerp(s, e, k), snapping);
        }

        private static TweenerCore<Vector3, Vector3, VectorOptions> Move(Transform target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration, Func<Vector3, Vector3, float, Vector3> evaluate)
        {
            TweenerCore<Vector3, Vector3, VectorOptions> tween = new TweenerCore<Vector3, Vector3, VectorOptions>(getter, setter, endValue, duration, v => v, evaluate);
            tween.target = target;
            return tween;
        }

        private static TweenerCore<Vector3, Vector3, VectorOptions> Rotate(Transform target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration, RotateMode mode)
        {
            // Angles are read between 0 and 360, as Unity gives them.
            TweenerCore<Vector3, Vector3, VectorOptions> tween = new TweenerCore<Vector3, Vector3, VectorOptions>(getter, setter, endValue, duration,
                v => new Vector3(Angle(v.x), Angle(v.y), Angle(v.z)),
                (s, e, k) => mode == RotateMode.FastBeyond360 ? DOTween.Lerp(s, e, k)
                    : new Vector3(s.x + Shortest(e.x - s.x) * k, s.y + Shortest(e.y - s.y) * k, s.z + Shortest(e.z - s.z) * k));
            tween.target = target;
            return tween;
        }

        // An angle between 0 and 360.
        private static float Angle(float a)
        {
            a %= 360;
            return a < 0 ? a + 360 : a;
        }

        // The shortest turn for a change of angle, between -180 and 180.
        private static float Shortest(float d)
        {
            d = Angle(d);
            return d > 180 ? d - 360 : d;
        }

        // The angles of the parents, which add up to the world rotation.
        private static Vector3 ParentAngles(Transform target)
        {
            Vector3 angles = new Vector3(0, 0, 0);
            for (Transform parent = target.parent; parent != null; parent = parent.parent)
            {
                angles = angles + parent.localEulerAngles;
            }
            return angles;
        }

        // A punch goes from the start value towards start + punch and back, vibrato times over the
        // duration, shaking less and less; it ends on the start value.
        private static Tweener Punch(Transform target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 punch, float duration, int vibrato, float elasticity, bool snapping)
        {
            TweenerCore<Vector3, Vector3, NoOptions> tween = new TweenerCore<Vector3, Vector3, NoOptions>(getter, setter, punch, duration, v => v,
                (s, e, k) =>
                {
                    if (k >= 1)
                    {
                        return s;
                    }
                    float w = MathF.Sin(k * vibrato * MathF.PI) * (1 - k);
                    if (w < 0)
                    {
                        w *= elasticity;
                    }
                    return new Vector3(DOTween.Snap(s.x + e.x * w, snapping), DOTween.Snap(s.y + e.y * w, snapping), DOTween.Snap(s.z + e.z * w, snapping));
                });
            tween.target = target;
            return tween;
        }

        // The point at fraction k of the way from the start through the path's points, the way
        // shared by the segments as their lengths.
        private static Vector3 PathPoint(Vector3 start, Vector3[] path, float k, PathType pathType)
        {
            Vector3[] points = new Vector3[path.Length + 1];
            points[0] = start;
            Array.Copy(path, 0, points, 1, path.Length);
            float[] lengths = new float[path.Length];
            float total = 0;
            for (int i = 0; i < lengths.Length; i++)
            {
                Vector3 d = points[i + 1] - points[i];
                lengths[i] = MathF.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
                total += lengths[i];
            }
            if (k >= 1 || total <= 0)
            {
                return points[points.Length - 1];
            }
            float distance = Math.Max(k, 0) * total;
            int n = 0;
            while (n < lengths.Length - 1 && distance > lengths[n])
            {
                distance -= lengths[n];
                n++;
            }
            float u = lengths[n] > 0 ? Math.Min(distance / lengths[n], 1) : 1;
            if (pathType == PathType.Linear)
            {
                return DOTween.Lerp(points[n], points[n + 1], u);
            }
            // Catmull-Rom through the points, the end points standing in for the missing neighbours.
            Vector3 p0 = points[Math.Max(n - 1, 0)];
            Vector3 p1 = points[n];
            Vector3 p2 = points[n + 1];
            Vector3 p3 = points[Math.Min(n + 2, points.Length - 1)];
            return new Vector3(CatmullRom(p0.x, p1.x, p2.x, p3.x, u), CatmullRom(p0.y, p1.y, p2.y, p3.y, u), CatmullRom(p0.z, p1.z, p2.z, p3.z, u));
        }

        private static float CatmullRom(float p0, float p1, float p2, float p3, float u)
        {
            return 0.5f * (2 * p1 + (p2 - p0) * u + (2 * p0 - 5 * p1 + 4 * p2 - p3) * u * u + (3 * p1 - p0 - 3 * p2 + p3) * u * u * u);
        }
    }
}
