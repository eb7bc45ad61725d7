// Replacement for DOTween (DG.Tweening.TweenSettingsExtensions): building sequences and setting a
// tween's ease, loops and end callback. As in DOTween, settings on a null or killed tween are ignored.
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        // Adds the tween at the end of the sequence, which then drives it.
        public static Sequence Append(this Sequence s, Tween t)
        {
            s.AppendPart(t, null, t.loops == -1 ? t.duration : t.duration * t.loops);
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            s.AppendPart(null, callback, 0);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.AppendPart(null, null, interval);
            return s;
        }

        // Called once, when the tween has run all its loops.
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t == null || !t.active)
            {
                return t;
            }
            t.onComplete = action;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t == null || !t.active)
            {
                return t;
            }
            t.ease = ease;
            return t;
        }

        // -1 loops for ever.
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (t == null || !t.active)
            {
                return t;
            }
            t.loops = loops == 0 ? 1 : loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t == null || !t.active)
            {
                return t;
            }
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }
    }
}
