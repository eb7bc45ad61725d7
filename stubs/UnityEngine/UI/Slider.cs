// Stand-in for the Unity engine (UnityEngine.UI.Slider): the value is clamped to [minValue, maxValue] and rounded when
// wholeNumbers; onValueChanged is raised when the value really changes, also when a bound or wholeNumbers moves it.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        private float minimum = 0f;
        private float maximum = 1f;
        private bool whole;
        private float current;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        public float minValue
        {
            get { return minimum; }
            set { SetBound(ref minimum, value); }
        }

        public float maxValue
        {
            get { return maximum; }
            set { SetBound(ref maximum, value); }
        }

        public bool wholeNumbers
        {
            get { return whole; }
            set
            {
                if (whole != value)
                {
                    whole = value;
                    Set(current);
                }
            }
        }

        public float value
        {
            get { return whole ? Mathf.Round(current) : current; }
            set { Set(value); }
        }

        // A bound that really changes moves the value into the new range.
        private void SetBound(ref float bound, float newBound)
        {
            if (bound != newBound)
            {
                bound = newBound;
                Set(current);
            }
        }

        private void Set(float input)
        {
            float newValue = Math.Clamp(input, minimum, maximum);
            if (whole)
            {
                newValue = Mathf.Round(newValue);
            }
            if (current == newValue)
            {
                return;
            }
            current = newValue;
            onValueChanged.Invoke(newValue);
        }
    }
}
