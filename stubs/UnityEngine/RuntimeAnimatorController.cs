// Stand-in for the Unity engine (UnityEngine.RuntimeAnimatorController): an animation controller asset with no content.
namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
    }
}
