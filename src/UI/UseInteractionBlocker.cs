/*
 * While enabled, holds a claim on an interaction blocker, either its own or UIManager's default,
 * and raises onInteractionBlockerClicked when that blocker is pressed.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Jalmeria.UI
{
    public class UseInteractionBlocker : MonoBehaviour
    {
        public UnityEvent onInteractionBlockerClicked;
        public InteractionBlocker specialInteractionBlocker;

        /// <summary>
        /// OnEnable and OnDisable must resolve the same blocker for the claim and the listener to
        /// be released.
        /// </summary>
        public InteractionBlocker InteractionBlocker
        {
            get { return specialInteractionBlocker == null ? UIManager.Instance.defaultInteractionBlocker : specialInteractionBlocker; }
        }

        private void OnEnable()
        {
            InteractionBlocker.RequireBlocker(this);
            InteractionBlocker.mouseDownListeners += MouseDownOnInteractionBlocker;
        }

        private void OnDisable()
        {
            InteractionBlocker.ReleaseBlocker(this);
            InteractionBlocker.mouseDownListeners -= MouseDownOnInteractionBlocker;
        }

        private void MouseDownOnInteractionBlocker()
        {
            onInteractionBlockerClicked.Invoke();
        }
    }
}
