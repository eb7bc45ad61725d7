using Jalmeria.Attribute;
using UnityEngine;

namespace Jalmeria.Map.Renderer
{
    /// <summary>
    /// An entity renderer for a "one cell entity" with multiple sprites and chaging between Update().
    /// </summary>
    public class MultipleGraphicsRenderer : MapEntityRenderer
    {
        public GameObject[] graphics;
        public float[] zIndices;

        [FieldToSave]
        public int skinIndex; // The index of the current sprite displayed

        protected override void AddSprites(LevelMap levelMap)
        {
            // skinIndex must index both graphics and zIndices; the sprite changes only when the
            // renderer is rebuilt.
            AddSpriteFromGameObject(levelMap, graphics[skinIndex], zIndices[skinIndex]);
        }

        public override Sprite GetPreviewSprite()
        {
            return graphics[skinIndex].GetComponent<SpriteRenderer>().sprite;
        }
    }
}
