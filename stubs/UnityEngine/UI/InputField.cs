// Stand-in for the Unity engine (UnityEngine.UI.InputField): setting text raises onValueChanged when it really changes;
// DeactivateInputField ends an edit begun with ActivateInputField and raises onEndEdit, as Unity does.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        [Serializable]
        internal class OnChangeEvent : UnityEvent<string>
        {
        }

        [Serializable]
        internal class SubmitEvent : UnityEvent<string>
        {
        }

        private string current = "";
        private bool editing;

        /// <summary>
        /// These events are internal in this stub, unlike Unity, where onValueChanged and onEndEdit
        /// are public.
        /// </summary>
        internal OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        internal SubmitEvent onEndEdit { get; set; } = new SubmitEvent();

        public string text
        {
            get { return current; }
            set
            {
                string newText = value ?? "";
                if (current == newText)
                {
                    return;
                }
                current = newText;
                onValueChanged.Invoke(current);
            }
        }

        public void ActivateInputField()
        {
            if (Usable)
            {
                editing = true;
            }
        }

        public void DeactivateInputField()
        {
            if (!editing)
            {
                return;
            }
            editing = false;
            if (interactable)
            {
                onEndEdit.Invoke(current);
            }
        }
    }
}
