// Stand-in for the Unity engine (UnityEngine.Renderer): keeps its material, sorting and property block; draws nothing.
namespace UnityEngine
{
    public class Renderer : Component
    {
        internal MaterialPropertyBlock propertyBlock;

        public Material material { get; set; }
        public int sortingLayerID { get; set; }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";

        public void GetPropertyBlock(MaterialPropertyBlock properties)
        {
            properties.CopyFrom(propertyBlock);
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            propertyBlock = new MaterialPropertyBlock();
            propertyBlock.CopyFrom(properties);
        }
    }
}
