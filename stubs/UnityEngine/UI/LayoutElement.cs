// Stand-in for the Unity engine (UnityEngine.UI.LayoutElement): keeps its preferred size (-1: none, as Unity); lays out nothing.
namespace UnityEngine.UI
{
    public class LayoutElement : MonoBehaviour
    {
        public float preferredWidth { get; set; } = -1f;
        public float preferredHeight { get; set; } = -1f;
    }
}
