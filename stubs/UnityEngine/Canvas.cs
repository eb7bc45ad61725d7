// Stand-in for the Unity engine (UnityEngine.Canvas): the root of a UI; keeps its scale factor; draws nothing.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public float scaleFactor { get; set; } = 1f;
    }
}
