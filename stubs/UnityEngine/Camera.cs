// Stand-in for the Unity engine (UnityEngine.Camera): keeps its size; its pixel size is the screen's; draws nothing.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;

        public int pixelWidth
        {
            get { return Screen.width; }
        }

        public int pixelHeight
        {
            get { return Screen.height; }
        }
    }
}
