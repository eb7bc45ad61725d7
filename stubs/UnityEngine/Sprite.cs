// Stand-in for the Unity engine (UnityEngine.Sprite): a sprite asset; `new Sprite()` is a blank placeholder on a blank texture.
namespace UnityEngine
{
    public class Sprite : Object
    {
        public Sprite()
        {
            texture = new Texture2D(32, 32);
        }

        public Texture2D texture { get; private set; }
    }
}
