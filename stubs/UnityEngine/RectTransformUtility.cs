// Stand-in for the Unity engine (UnityEngine.RectTransformUtility): screen points to points of a rect's plane, with
// no rotation; without a camera (an overlay canvas) a screen point is a world point.
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            Vector2 world = screenPoint;
            if (cam != null)
            {
                float unitsPerPixel = 2 * cam.orthographicSize / cam.pixelHeight;
                world = (Vector2)cam.transform.position + (screenPoint - new Vector2(cam.pixelWidth / 2f, cam.pixelHeight / 2f)) * unitsPerPixel;
            }
            worldPoint = new Vector3(world.x, world.y, rect.position.z);
            return true;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out Vector3 world);
            Vector3 scale = rect.lossyScale;
            Vector3 offset = world - rect.position;
            localPoint = new Vector2(scale.x == 0 ? 0 : offset.x / scale.x, scale.y == 0 ? 0 : offset.y / scale.y);
            return true;
        }
    }
}
