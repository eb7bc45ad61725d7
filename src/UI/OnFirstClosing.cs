/*
 * Invokes onFirstClosing the first time this object is disabled; later disables do nothing.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Jalmeria.UI
{
    public class OnFirstClosing : MonoBehaviour
    {
        public UnityEvent onFirstClosing;

        private bool invoked;

        private void OnDisable()
        {
            if (!invoked)
            {
                invoked = true;
                onFirstClosing.Invoke();
            }
        }
    }
}
