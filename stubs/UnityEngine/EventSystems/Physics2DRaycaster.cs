// Stand-in for the Unity engine (UnityEngine.EventSystems.Physics2DRaycaster): there is no physics, so a raycast hits nothing;
// while it is disabled, Pointer gives no event to objects outside a Canvas (see Pointer).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class Physics2DRaycaster : MonoBehaviour
    {
        public virtual void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
        }
    }
}
