// Replacement for DOTween (DG.Tweening.TweenExtensions): controlling a running tween. As in
// DOTween, a null tween is ignored.
namespace DG.Tweening
{
    public static class TweenExtensions
    {
        public static bool IsPlaying(this Tween t)
        {
            return t != null && t.active && !t.paused;
        }

        // Stops the tween for good; with complete, first sets its end values and calls OnComplete
        // (not for endless loops).
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active)
            {
                return;
            }
            if (complete)
            {
                t.Complete();
            }
            t.active = false;
        }

        public static void TogglePause(this Tween t)
        {
            if (t != null && t.active)
            {
                t.paused = !t.paused;
            }
        }
    }
}
