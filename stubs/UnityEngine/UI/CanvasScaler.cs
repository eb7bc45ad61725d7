// Stand-in for the Unity engine (UnityEngine.UI.CanvasScaler): keeps its scale mode; scales nothing.
namespace UnityEngine.UI
{
    public class CanvasScaler : MonoBehaviour
    {
        public enum ScaleMode
        {
            ConstantPixelSize,
            ScaleWithScreenSize
        }

        public ScaleMode uiScaleMode { get; set; }
    }
}
