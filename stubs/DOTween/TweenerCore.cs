// Replacement for DOTween (DG.Tweening.Core.TweenerCore, DOGetter, DOSetter): a tween of one value
// from its start value to its end value, read and written through a getter and a setter.
using System;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        internal DOGetter<T1> getter;
        internal DOSetter<T1> setter;
        internal T2 startValue;
        internal T2 endValue;
        internal bool startValueSet;
        // Turns the value read by the getter into the start value.
        internal Func<T1, T2> readStart;
        // The value at an eased fraction between the start and end values.
        internal Func<T2, T2, float, T1> evaluate;

        internal TweenerCore(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration, Func<T1, T2> readStart, Func<T2, T2, float, T1> evaluate)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.readStart = readStart;
            this.evaluate = evaluate;
            TweenManager.Add(this);
        }

        // Starts the tween from the given value instead of the one it reads; a duration above 0
        // replaces the tween's.
        public TweenerCore<T1, T2, TPlugOptions> ChangeStartValue(T2 newStartValue, float newDuration = -1)
        {
            startValue = newStartValue;
            startValueSet = true;
            if (newDuration > 0)
            {
                duration = newDuration;
            }
            return this;
        }

        internal override void Startup()
        {
            if (!startValueSet)
            {
                startValue = readStart(getter());
            }
        }

        internal override void Apply(float fraction)
        {
            setter(evaluate(startValue, endValue, EaseManager.Evaluate(ease, fraction)));
        }
    }
}
