// Stand-in for the Unity engine (UnityEngine.Texture2D): a blank image; every pixel has the stored color (clear).
namespace UnityEngine
{
    public class Texture2D : Texture
    {
        internal Color pixelColor = new Color(0f, 0f, 0f, 0f);

        public Texture2D(int width, int height)
        {
            textureWidth = width;
            textureHeight = height;
        }

        public Color GetPixel(int x, int y)
        {
            return pixelColor;
        }
    }
}
