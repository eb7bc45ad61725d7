// Stand-in for the Unity engine (UnityEngine.Cursor, UnityEngine.CursorMode): keeps the cursor image set; draws nothing.
namespace UnityEngine
{
    public enum CursorMode
    {
        Auto
    }

    public static class Cursor
    {
        internal static Texture2D texture;
        internal static Vector2 hotspot;

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            Cursor.texture = texture;
            Cursor.hotspot = hotspot;
        }
    }
}
