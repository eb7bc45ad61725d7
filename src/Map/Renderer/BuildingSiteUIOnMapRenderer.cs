/*
 * Renders a building site from one prefab sprite placed at offset (0,0). It previews with that
 * prefab's sprite, or with null when no prefab is set.
 */
using Jalmeria.Map.Graphics;
using UnityEngine;
using UnityEngine.UI;

namespace Jalmeria.Map.Renderer {
    public class BuildingSiteUIOnMapRenderer : UIOnMapRenderer {

        public BuildingSiteUIOnMapGraphics graphicsPrefab;

        protected override void AddSprites(LevelMap levelMap) {
            AddSpriteFromGameObject(levelMap, graphicsPrefab.gameObject, 0, 0).GetComponent<BuildingSiteUIOnMapGraphics>();
        }

        public override Sprite GetPreviewSprite() {
            if (graphicsPrefab == null)
                return null;
            return graphicsPrefab.GetComponent<SpriteRenderer>().sprite;
        }
    }
}
