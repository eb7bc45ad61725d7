// Replacement for DOTween (DG.Tweening.Sequence): tweens, intervals and callbacks one after the
// other, driven together with the sequence's own ease and timeScale.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        // One appended part: a tween, a callback or (neither) an interval, at its time in the sequence.
        private class Part
        {
            public float time;
            public float length;
            public Tween tween;
            public TweenCallback callback;
            // Reached and ended in the current loop.
            public bool done;
        }

        private readonly List<Part> parts = new List<Part>();

        internal Sequence()
        {
            // Sequences are linear unless told otherwise.
            ease = Ease.Linear;
            TweenManager.Add(this);
        }

        internal void AppendPart(Tween tween, TweenCallback callback, float length)
        {
            parts.Add(new Part { time = duration, length = length, tween = tween, callback = callback });
            duration += length;
            if (tween != null)
            {
                // Driven by this sequence from now on, not on its own.
                tween.sequenceParent = this;
                TweenManager.Remove(tween);
            }
        }

        internal override void Startup()
        {
        }

        internal override void NewLoop()
        {
            foreach (Part part in parts)
            {
                part.done = false;
            }
        }

        internal override void Apply(float fraction)
        {
            bool atEnd = fraction >= 1;
            float time = EaseManager.Evaluate(ease, fraction) * duration;
            if (backwards)
            {
                // Going back: each tween to its place at this time, the earliest last; no callbacks.
                for (int i = parts.Count - 1; i >= 0; i--)
                {
                    if (parts[i].tween != null)
                    {
                        parts[i].tween.Goto(Math.Clamp(time - parts[i].time, 0, parts[i].length));
                    }
                }
                return;
            }
            foreach (Part part in parts)
            {
                if (part.time > time && !atEnd)
                {
                    break;
                }
                if (part.done)
                {
                    continue;
                }
                if (part.callback != null)
                {
                    part.done = true;
                    Call(part.callback);
                }
                else if (part.tween != null)
                {
                    if (part.tween.TargetDestroyed())
                    {
                        Root().active = false;
                        return;
                    }
                    part.done = part.tween.Goto(atEnd ? float.PositiveInfinity : time - part.time);
                    if (part.done)
                    {
                        Call(part.tween.onComplete);
                    }
                }
                else
                {
                    part.done = true;
                }
                if (!Root().active)
                {
                    return;
                }
            }
        }
    }
}
