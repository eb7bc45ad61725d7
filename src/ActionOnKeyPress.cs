/*
 * Invokes the assigned UnityEvent on each frame in which the chosen key goes down.
 */
using ExposeProperty;
using Jalmeria.Audio;
using UnityEngine;
using UnityEngine.Events;

namespace Jalmeria
{
    public class ActionOnKeyPress : MonoBehaviour
    {
        public KeyCode key;
        public UnityEvent action;

        void Update()
        {
            if (Input.GetKeyDown(key))
                action.Invoke();
        }
    }
}
