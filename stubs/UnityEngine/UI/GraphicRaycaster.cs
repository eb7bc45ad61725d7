// Stand-in for the Unity engine (UnityEngine.UI.GraphicRaycaster): while it is disabled, Pointer gives no event to the
// objects under it (see UnityEngine.EventSystems.Pointer).
namespace UnityEngine.UI
{
    public class GraphicRaycaster : MonoBehaviour
    {
    }
}
