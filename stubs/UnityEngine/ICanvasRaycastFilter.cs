// Stand-in for the Unity engine (UnityEngine.ICanvasRaycastFilter): the interface of UI raycast filters (no raycast asks them here).
namespace UnityEngine
{
    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }
}
