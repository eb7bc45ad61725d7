// Stand-in for the Unity engine (UnityEngine.UI.GridLayoutGroup): keeps its cell size; lays out nothing.
namespace UnityEngine.UI
{
    public class GridLayoutGroup : MonoBehaviour
    {
        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
    }
}
