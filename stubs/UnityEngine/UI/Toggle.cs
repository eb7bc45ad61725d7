// Stand-in for the Unity engine (UnityEngine.UI.Toggle): onValueChanged is raised when isOn really changes; a left
// click flips it when the toggle is active, enabled and interactable.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        internal class ToggleEvent : UnityEvent<bool>
        {
        }

        private bool on;

        internal ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value)
                {
                    return;
                }
                on = value;
                onValueChanged.Invoke(on);
            }
        }

        void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !Usable)
            {
                return;
            }
            isOn = !isOn;
        }
    }
}
