using UnityEngine;

namespace Jalmeria.Map.Renderer
{
    /// <summary>
    /// An entity renderer for a "one cell entity" a single sprite.
    /// </summary>
    public class SingleGraphicsRenderer : MapEntityRenderer
    {
        public GameObject graphics;
        public float zIndex;

        protected override void AddSprites(LevelMap levelMap)
        {
           // Always on cell 0,0 with the prefab's own y.
           AddSpriteFromGameObject(levelMap, graphics, zIndex);
        }

        public override Sprite GetPreviewSprite()
        {
            return graphics.GetComponent<SpriteRenderer>().sprite;
        }
    }

}
