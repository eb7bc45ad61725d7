// Replacement for DOTween (DG.Tweening.Tween, Tweener, TweenCallback): a tween's timing, loops,
// ease and completion, advanced by the player loop (TweenManager) or by the sequence holding it.
namespace DG.Tweening
{
    public delegate void TweenCallback();

    public abstract class Tween
    {
        // Speed of this tween: 1 is normal, 0.5 half speed. Ignored while the tween is in a sequence.
        public float timeScale = 1;

        internal float duration;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        // null: DOTween's default ease (OutQuad).
        internal Ease? ease;
        internal TweenCallback onComplete;
        // The Unity object tweened, if any: once destroyed, the tween is killed silently.
        internal UnityEngine.Object target;
        internal Sequence sequenceParent;
        // False once killed or completed.
        internal bool active = true;
        internal bool paused;
        // Time run since the start, all loops counted (tweens not in a sequence).
        internal double elapsed;
        internal bool backwards;
        private bool started;
        private int loop;

        // Reads the start values; called when the tween is first reached.
        internal abstract void Startup();

        // Sets the tweened values at a fraction (0 to 1) of one loop, before this tween's ease.
        internal abstract void Apply(float fraction);

        // Called when a new loop begins, before it is applied.
        internal virtual void NewLoop()
        {
        }

        internal bool TargetDestroyed()
        {
            return (object)target != null && target == null;
        }

        // The outermost sequence holding this tween, or this tween.
        internal Tween Root()
        {
            Tween root = this;
            while (root.sequenceParent != null)
            {
                root = root.sequenceParent;
            }
            return root;
        }

        // Moves the tween to `time` seconds from its start, all loops counted; true when it is at
        // its end.
        internal bool Goto(float time)
        {
            if (!started)
            {
                started = true;
                Startup();
            }
            bool end = loops != -1 && time >= duration * loops;
            int newLoop = 0;
            float local = duration;
            if (end)
            {
                newLoop = loops - 1;
            }
            else if (duration > 0)
            {
                newLoop = (int)(time / duration);
                local = time - newLoop * duration;
            }
            if (newLoop != loop)
            {
                loop = newLoop;
                NewLoop();
            }
            backwards = loopType == LoopType.Yoyo && loop % 2 == 1;
            float fraction = duration > 0 ? local / duration : 1;
            Apply(backwards ? 1 - fraction : fraction);
            return end;
        }

        // Moves to the end, calling what the end calls.
        internal void Complete()
        {
            if (loops != -1)
            {
                Goto(float.PositiveInfinity);
                active = false;
                Call(onComplete);
            }
        }

        // As DOTween's safe mode does, an exception in a callback is logged and the tween goes on.
        internal static void Call(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (System.Exception e)
            {
                UnityEngine.Debug.LogException(e);
            }
        }
    }

    public abstract class Tweener : Tween
    {
    }
}
