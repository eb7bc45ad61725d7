// Stand-in for the Unity engine (UnityEngine.RenderTexture): a render target that nothing draws into.
namespace UnityEngine
{
    public class RenderTexture : Texture
    {
    }
}
