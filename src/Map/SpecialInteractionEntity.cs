/*
 * Holds an action name and an ActionAuthorizer for an entity that must also carry a
 * MapEntityDescription.
 */
using ExposeProperty;
using Jalmeria.UI.ActionAuthorization;
using UnityEngine;

namespace Jalmeria.Map
{
    [RequireComponent(typeof(MapEntityDescription))]
    public class SpecialInteractionEntity : MonoBehaviour
    {
        public string actionName;
        public ActionAuthorizer actionAuthorizer;
    }
}
