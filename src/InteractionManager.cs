/*
 * A singleton that switches player input on and off by enabling the map raycaster and every UI
 * graphic raycaster. Interaction blockers register when enabled and unregister when disabled. Any
 * registered blocker turns map input off, and the last one to leave turns it back on. IsBlocked
 * tests whether an object sits under any registered blocker. Pressing the Unstuck key reopens all
 * input whatever state the other callers left.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Jalmeria.UI;

namespace Jalmeria
{
    public class InteractionManager : MonoBehaviour
    {
        private static InteractionManager instance;
        /// <summary>
        /// These flags mirror the enabled state that the setters write to the raycasters. They are
        /// initialised in Awake, so they read false before Awake runs.
        /// </summary>
        private bool mapInteractionPermitted;
        private bool uiInteractionPermitted;

        private List<InteractionBlocker> enabledInteractionBlockers = new List<InteractionBlocker>();

        public MapRaycaster mapRaycaster;

        public GraphicRaycaster[] uiRaycasters;

        public static InteractionManager Instance
        {
            get
            {
                return instance;
            }
        }

        public bool MapInteractionPermitted
        {
            get
            {
                return mapInteractionPermitted;
            }
        }

        public bool UIInteractionPermitted
        {
            get
            {
                return uiInteractionPermitted;
            }
        }

		void Awake ()
        {
            instance = this;
            mapInteractionPermitted = true;
            uiInteractionPermitted = true;
        }

        public void SetMapInteractionPermitted(bool permitted)
        {
            mapInteractionPermitted = permitted;
            mapRaycaster.enabled = permitted;
        }

        public void SetUIInteractionPermitted(bool permitted)
        {
            uiInteractionPermitted = permitted;
            foreach (GraphicRaycaster r in uiRaycasters)
            {
                r.enabled = permitted;
            }
        }

        public void SetAllInteractionsPermitted(bool permitted)
        {
            SetMapInteractionPermitted(permitted);
            SetUIInteractionPermitted(permitted);
        }

        public void SetInteractionPermitted(bool map, bool ui)
        {
            SetMapInteractionPermitted(map);
            SetUIInteractionPermitted(ui);
        }

        void Update()
        {
            if (RebindableInput.GetKeyDown("Unstuck"))
            {
                // Leaves the blocker list as it is, so blockers stay registered even though input
                // is back on.
                SetAllInteractionsPermitted(true);
            }
        }

        public void InteractionBlockerEnabled(InteractionBlocker interactionBlocker)
        {
            // The Contains check keeps one entry per blocker, so enabling a blocker twice needs
            // only one disable to clear it.
            if (!enabledInteractionBlockers.Contains(interactionBlocker))
            {
                enabledInteractionBlockers.Add(interactionBlocker);
            }
            if (mapInteractionPermitted)
            {
                SetMapInteractionPermitted(false);
            }
        }

        public void InteractionBlockerDisabled(InteractionBlocker interactionBlocker)
        {
            enabledInteractionBlockers.Remove(interactionBlocker);
            // The flag is shared with direct callers of SetMapInteractionPermitted, so removing
            // the last blocker turns map input back on no matter who turned it off. Removing a
            // blocker that was never registered can do the same when the list is empty.
            if (enabledInteractionBlockers.Count == 0 && !mapInteractionPermitted)
            {
                SetMapInteractionPermitted(true);
            }
        }

        public int EnabledInteractionBlockerCount
        {
            get
            {
                return enabledInteractionBlockers.Count;
            }
        }

        public bool IsBlocked(GameObject g)
        {
            // Returns true on the first blocker whose object Utility.IsAbove reports as above g,
            // and false when no blockers are registered.
            foreach (InteractionBlocker i in enabledInteractionBlockers)
            {
                if (Utility.IsAbove(i.gameObject, g))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
