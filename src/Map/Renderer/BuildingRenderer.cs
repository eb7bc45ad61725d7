/*
 * Draws a building by drawing every one of its element instances. Each element's multi-cell
 * graphics are placed at the element's relative position, raised in z and in height for each floor
 * above the first. Each sprite is tagged with a BuildingElementSprite that links back to its
 * element.
 */
using Jalmeria.Map.Graphics;
using System.Collections.Generic;
using UnityEngine;
using Jalmeria.Building;

namespace Jalmeria.Map.Renderer {
    [RequireComponent(typeof(Building.Building))]
    public class BuildingRenderer : MapEntityRenderer {

        protected override void AddSprites(LevelMap levelMap) {

            // The RequireComponent attribute ensures a Building sits on this object, which this
            // cast relies on.
            Building.Building building = (Building.Building)MapEntity;
            List<BuildingElementInstance> elementInstances = building.GetElementInstances(false);

            foreach (BuildingElementInstance elementInstance in elementInstances) {
                AddElementSprites(elementInstance, levelMap);
            }
        }

        public List<BuildingElementSprite> AddElementSprites(BuildingElementInstance elementInstance, LevelMap levelMap) {
            List<BuildingElementSprite> buildingSprites = new List<BuildingElementSprite>();

            // Each element's entity must carry a MultiCellRenderer, because its graphics supply
            // the sprite grid.
            MultiCellRenderer multiCellRenderer = elementInstance.GetEntity().GetComponent<MultiCellRenderer>();

            for (int i = 0; i < multiCellRenderer.graphics.Width; i++) {
                for (int j = 0; j < multiCellRenderer.graphics.Height; j++) {
                    MultiCellRendererGraphicsSprite[] graphicsSprites = multiCellRenderer.graphics.GetSprites(i, j);
                    foreach (MultiCellRendererGraphicsSprite graphicsSprite in graphicsSprites) {

                        if (name.Equals("HUT_extraction_fishing3_Test"))
                            Debug.Log(elementInstance.name + " : " + graphicsSprite.zIndex + " ; " + elementInstance.floor + " ; " + 10);

                        // Floor 1 adds no offset, and floor 3 adds 2·Z_INDICES_PER_FLOOR to the z
                        // index and 2·FLOOR_HEIGHT to the height.
                        GameObject spriteObject = AddSpriteFromGameObject(levelMap, i + elementInstance.relativePosition.x, j + elementInstance.relativePosition.y, graphicsSprite.gameObject, graphicsSprite.zIndex + (elementInstance.floor - 1) * Z_INDICES_PER_FLOOR, (elementInstance.floor - 1) * MapCell.FLOOR_HEIGHT);

                        BuildingElementSprite buildingSprite = spriteObject.AddComponent<BuildingElementSprite>();
                        buildingSprite.buildingElementInstance = elementInstance;
                        buildingSprites.Add(buildingSprite);
                    }
                }
            }

            return buildingSprites;
        }

        public override Sprite GetPreviewSprite() {
            return ((Building.Building)MapEntity).icon;
        }
    }
}
