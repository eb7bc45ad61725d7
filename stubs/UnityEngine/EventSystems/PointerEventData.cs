// Stand-in for the Unity engine (UnityEngine.EventSystems.PointerEventData): what a pointer event tells its handlers.
namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1
        }

        internal PointerEventData()
        {
        }

        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public InputButton button { get; set; }
        public GameObject pointerDrag { get; set; }
    }
}
