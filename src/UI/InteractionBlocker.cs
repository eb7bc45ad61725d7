/*
 * A fading overlay shared by any number of UseInteractionBlocker users. It fades in when the first
 * user requires it and may fade out only after the last user releases it. Enabling and disabling
 * it notify InteractionManager and raise the UnityEvents. A pointer press on the overlay is passed
 * to the subscribed listeners.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using Jalmeria.Audio;

namespace Jalmeria.UI
{
    public class InteractionBlocker : FadingUI, IPointerDownHandler
    {
        public delegate void MouseDownListener();
        public MouseDownListener mouseDownListeners;

        public UnityEvent onEnable;
        public UnityEvent onDisable;

        /// <summary>
        /// Holds no duplicates; its count decides whether fade-out is allowed.
        /// </summary>
        private List<UseInteractionBlocker> users = new List<UseInteractionBlocker>();

        private void OnEnable()
        {
            InteractionManager.Instance.InteractionBlockerEnabled(this);
            onEnable.Invoke();
        }

        private void OnDisable()
        {
            InteractionManager.Instance.InteractionBlockerDisabled(this);
            onDisable.Invoke();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (mouseDownListeners != null)
            {
                mouseDownListeners();
            }
        }

        public void RequireBlocker(UseInteractionBlocker user)
        {
            if (!users.Contains(user))
            {
                users.Add(user);
                // Fades in only if the last fade request was a fade-out, so further users don't
                // repeat it.
                if (lastFadeCallIsOut)
                {
                    FadeIn();
                }
            }
        }

        public void ReleaseBlocker(UseInteractionBlocker user)
        {
            if (users.Contains(user))
            {
                users.Remove(user);
                if (!lastFadeCallIsOut)
                {
                    FadeOut();
                }
            }
        }

        protected override bool IsFadeInAuthorized()
        {
            return true;
        }

        /// <summary>
        /// Reports false while any user remains. For example, with two users, one release leaves
        /// the count at 1, so fade-out is refused.
        /// </summary>
        protected override bool IsFadeOutAuthorized()
        {
            return users.Count == 0;
        }
    }
}
