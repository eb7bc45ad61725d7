// Stand-in for the Unity engine (UnityEngine.UI.Mask): masks nothing.
namespace UnityEngine.UI
{
    public class Mask : MonoBehaviour
    {
        public RectTransform rectTransform
        {
            get { return GetComponent<RectTransform>(); }
        }
    }
}
