// Stand-in for the Unity engine (UnityEngine.Collider2D): there is no physics, so no point is inside a collider.
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool OverlapPoint(Vector2 point)
        {
            return false;
        }
    }
}
