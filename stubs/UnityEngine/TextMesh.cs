// Stand-in for the Unity engine (UnityEngine.TextMesh): a 3D text component that draws nothing.
namespace UnityEngine
{
    public class TextMesh : Component
    {
    }
}
