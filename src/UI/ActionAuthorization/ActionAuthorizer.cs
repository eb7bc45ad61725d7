/*
 * Base for components that invoke the action only when the subclass's check allows it.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Jalmeria.UI.ActionAuthorization
{
    public abstract class ActionAuthorizer : MonoBehaviour
    {
        public UnityEvent action;

        public abstract void DoActionIfAuthorized();
    }
}
