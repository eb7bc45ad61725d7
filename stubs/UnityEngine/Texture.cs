// Stand-in for the Unity engine (UnityEngine.Texture): an image of a given size with no pixels drawn.
namespace UnityEngine
{
    public class Texture : Object
    {
        internal int textureWidth;
        internal int textureHeight;

        public int width
        {
            get { return textureWidth; }
        }

        public int height
        {
            get { return textureHeight; }
        }
    }
}
