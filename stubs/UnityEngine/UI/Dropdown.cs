// Stand-in for the Unity engine (UnityEngine.UI.Dropdown): a list of options and the index chosen; setting value
// clamps it to the options and raises onValueChanged, as Unity 2018 does; the caption Text, if set, shows the choice.
// The list does not open.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            /// <summary>
            /// Unlike Unity, where this constructor is public, it is internal in this stub, so code
            /// outside it can add options only through AddOptions.
            /// </summary>
            internal OptionData(string text)
            {
                this.text = text;
            }

            public string text { get; set; }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        private List<OptionData> optionList = new List<OptionData>();
        private int current;

        public Text captionText { get; set; }
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();

        public List<OptionData> options
        {
            get { return optionList; }
            set
            {
                optionList = value;
                RefreshShownValue();
            }
        }

        public int value
        {
            get { return current; }
            set
            {
                if (value == current || optionList.Count == 0)
                {
                    return;
                }
                current = Math.Clamp(value, 0, optionList.Count - 1);
                RefreshShownValue();
                onValueChanged.Invoke(current);
            }
        }

        public void AddOptions(List<string> options)
        {
            foreach (string option in options)
            {
                optionList.Add(new OptionData(option));
            }
            RefreshShownValue();
        }

        public void ClearOptions()
        {
            optionList.Clear();
            current = 0;
            RefreshShownValue();
        }

        private void RefreshShownValue()
        {
            if (captionText != null)
            {
                captionText.text = optionList.Count > 0 ? optionList[Math.Clamp(current, 0, optionList.Count - 1)].text : "";
            }
        }
    }
}
