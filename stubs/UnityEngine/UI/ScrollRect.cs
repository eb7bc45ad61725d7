// Stand-in for the Unity engine (UnityEngine.UI.ScrollRect): keeps its vertical position; scrolls nothing.
namespace UnityEngine.UI
{
    public class ScrollRect : MonoBehaviour
    {
        public float verticalNormalizedPosition { get; set; } = 1f;
    }
}
