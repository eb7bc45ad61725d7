// Stand-in for the Unity engine (UnityEngine.EventSystems.RaycastResult): an object hit by a raycast.
namespace UnityEngine.EventSystems
{
    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }
}
