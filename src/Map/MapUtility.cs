/*
 * Provides map helpers that sit between LevelMap, its cells and entities, and the Physics rules.
 * Cell lookups read each cell's elements to find entities and their components. Collision checks
 * map a world cell into each entity's local physics grid and ask Physics.Collides whether the
 * spaces overlap. Also converts between cell indices and screen positions, rotates buildings, adds
 * and removes entities with fades, and keeps a lazily built cache of entities grouped by anchor
 * cell that callers must rebuild after changing map entities.
 */
using UnityEngine;
using System.Collections.Generic;
using Jalmeria.Map;
using Jalmeria.Building;
using Jalmeria;
using Jalmeria.Map.Graphics;
using Jalmeria.Map.Renderer;
using Jalmeria.Map.Physics;
using System;

namespace Jalmeria.Map {
    public static class MapUtility {

        /// <summary>
        /// Cache indexed [x][y] by each entity's positionOnMap, so an entity that covers several
        /// cells is listed only under its anchor cell.
        /// </summary>
        private static List<MapEntity>[][] entitiesByCellPos;

        /// <summary>
        /// Reads the first WaterRenderer found among the cell's entities; a cell with none has
        /// water height 0.
        /// </summary>
        public static int GetWaterHeight(MapCell cell) {
            WaterRenderer waterRenderer = GetEntityComponentInCell<WaterRenderer>(cell, null);
            return waterRenderer == null ? 0 : waterRenderer.height;
        }

        /// <summary>
        /// Discards the old cache and builds a size×size grid of empty lists, then files every
        /// entity from the map under its anchor cell.
        /// </summary>
        public static void RefreshEntitiesByCellPos(LevelMap levelMap) {

            entitiesByCellPos = new List<MapEntity>[levelMap.size][];
            for (int i = 0; i < levelMap.size; ++i) {
                entitiesByCellPos[i] = new List<MapEntity>[levelMap.size];
                for (int j = 0; j < levelMap.size; ++j)
                    entitiesByCellPos[i][j] = new List<MapEntity>();
            }

            MapEntity[] allEntities = levelMap.GetEntities();
            foreach (MapEntity entity in allEntities) {
                entitiesByCellPos[entity.positionOnMap.x][entity.positionOnMap.y].Add(entity);
            }
        }

        /// <summary>
        /// Builds the cache only on first use; after that the levelMap argument is not consulted
        /// and the existing grid is returned as is.
        /// </summary>
        public static List<MapEntity>[][] GetEntitiesByCellPos(LevelMap levelMap) {//Dont't forget to call RefreshEntitiesByCellPos after modifying the map entities
            if (entitiesByCellPos == null)
                RefreshEntitiesByCellPos(levelMap);

            return entitiesByCellPos;
        }

        public static int GetWaterHeight(Vector2I position, LevelMap levelMap) {
            return GetWaterHeight(levelMap.GetCell(position));
        }

        /// <summary>
        /// Altitude of the water surface: for a cell at altitude 10 with water height 3 this gives
        /// 13, and with no water it equals the cell altitude.
        /// </summary>
        public static int GetWaterAltitude(MapCell cell) {
            return cell.Altitude + GetWaterHeight(cell);
        }


        /// <summary>
        /// Typed wrapper over the Type-based lookup; the cast is valid because that lookup searches
        /// with typeof(T).
        /// </summary>
        public static T GetEntityComponentInCell<T>(MapCell cell, T excludeComponent = null) where T : MonoBehaviour {
            return (T)GetEntityComponentInCell(typeof(T), cell, excludeComponent);
        }

        /// <summary>
        /// Walks the cell's elements in order and searches each entity's hierarchy with
        /// GetComponentInChildren, returning the first match that is not excludeComponent, or null
        /// if none is found.
        /// </summary>
        public static object GetEntityComponentInCell(Type type, MapCell cell, object excludeComponent = null) {
            CellElement[] elements = cell.ListElements();
            foreach (CellElement element in elements) {
                if (element.MapEntity != null) {
                    object component = element.MapEntity.GetComponentInChildren(type);
                    if (component != null && component != excludeComponent) {
                        return component;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Unlike the single lookup, this gathers every matching component from every entity in the
        /// cell and returns an empty list when there are none.
        /// </summary>
        public static List<T> GetEntityComponentsInCell<T>(MapCell cell) {
            List<T> components = new List<T>();

            CellElement[] elements = cell.ListElements();
            foreach (CellElement element in elements) {
                if (element.MapEntity == null)
                    continue;
                T[] elemComponents = element.MapEntity.GetComponentsInChildren<T>();
                foreach (T elemComponent in elemComponents) {
                    components.Add(elemComponent);
                }
            }

            return components;
        }

        public static CellElement GetElementFromEntity(MapCell cell, MapEntity mapEntity) {
            return cell.GetElementFromEntity(mapEntity);
        }

        /// <summary>
        /// Inverts the three-argument CellPositionToTransformPosition: from x = (i-j)·W/2 and y =
        /// altitude-(i+j)·H/2 it solves u = i and v = j. Cell (3,1) at altitude 0 projects to x =
        /// W, y = -2H, and this gives u = 1+2 = 3, v = 3-2 = 1.
        /// </summary>
        public static Vector2I MousePositionToCellCoords(Vector2 mousePosition, int referenceAltitude) {
            // u et v sont d'abord calculées en coordonnées de cellule
			float u = mousePosition.x / MapCell.CELL_WIDTH + ((-mousePosition.y + referenceAltitude) / MapCell.CELL_HEIGHT);
			// The int casts truncate toward zero, so fractional positions just left or above cell
			// 0 still map to index 0.
			float v = u - (2f * mousePosition.x) / MapCell.CELL_WIDTH;
			// Transformation en entiers pour les coordonnées d'index de cellule
			return new Vector2I((int)u, (int)v);
        }

        ///Returns all the entities colliding with the entity
        public static List<MapEntity> GetCollidingEntities(LevelMap map, MapEntity entity, int entityI, int entityJ, bool overrideIfPossible = false, MapEntity entityToIgnore = null) {
            // Convenience overload that throws away the per-cell collision grid and the list of
            // entities that could be overridden.
            bool[][] collisionsByCell;
            List<MapEntity> entitiesToOverride;
            return GetCollidingEntities(map, entity, entityI, entityJ, out collisionsByCell, out entitiesToOverride, overrideIfPossible, entityToIgnore);
        }

        /// <summary>
        /// Scans every cell of the entity's footprint placed at (entityI, entityJ).
        /// collisionsByCell is indexed in the entity's local coordinates and is true where a
        /// blocking collision happens. entitiesToOverride collects overridable colliders only when
        /// overrideIfPossible is set; otherwise they count as normal collisions.
        /// </summary>
        public static List<MapEntity> GetCollidingEntities(LevelMap map, MapEntity entity, int entityI, int entityJ, out bool[][] collisionsByCell, out List<MapEntity> entitiesToOverride, bool overrideIfPossible = false, MapEntity entityToIgnore = null) {
            List<MapEntity> collidedEntities = new List<MapEntity>();
            entitiesToOverride = new List<MapEntity>();
            collisionsByCell = Utility.InitArray<bool>(entity.physicsModel.Width, entity.physicsModel.Height, false);

            for (int i = 0; i < entity.physicsModel.Width; i++) {
                for (int j = 0; j < entity.physicsModel.Height; j++) {
                    // Footprint cell (i, j) of the entity corresponds to map cell (entityI+i,
                    // entityJ+j).
                    MapCell cell = map.GetCell(entityI + i, entityJ + j);
                    MapEntity[] entities = ListEntitiesOnCell(cell);
                    foreach (MapEntity colEntity in entities) {
                        // Ghost entities and entityToIgnore never collide. The map cell is
                        // converted into each colliding entity's own local grid before its spaces
                        // are compared with the entity's spaces at (i, j).
                        if(
                            !colEntity.ghost &&
                            colEntity != entityToIgnore &&
                            Physics.Physics.Collides(
                                colEntity.physicsModel.GetSpacesAt(cell.I - colEntity.positionOnMap.x, cell.J - colEntity.positionOnMap.y), colEntity.firstFloor,
                                entity.physicsModel.GetSpacesAt(i, j), entity.firstFloor
                            )
                        ) {
                            // Overridable colliders do not mark collisionsByCell, so a placement
                            // that only overlaps them leaves the grid all false and returns an
                            // empty list.
                            if (overrideIfPossible && colEntity.physicsModel.canBeOverridden) {
                                if (!entitiesToOverride.Contains(colEntity))
                                    entitiesToOverride.Add(colEntity);
                            } else {
                                // Contains keeps each entity once even when it overlaps several
                                // footprint cells.
                                collisionsByCell[i][j] = true;
                                if (!collidedEntities.Contains(colEntity))
                                    collidedEntities.Add(colEntity);
                            }
                        }
                    }
                }
            }

            return collidedEntities;
        }

        /// <summary>
        /// Elements with no MapEntity are skipped, so the result can be shorter than the element
        /// list.
        /// </summary>
        public static MapEntity[] ListEntitiesOnCell(MapCell cell) {
            CellElement[] elements = cell.ListElements();
            List<MapEntity> mapEntities = new List<MapEntity>();
            for (int i = 0; i < elements.Length; i++) {
                if (elements[i].MapEntity != null) {
                    mapEntities.Add(elements[i].MapEntity);
                }
            }
            return Utility.ListToArray(mapEntities);
        }
        
        /// <summary>
        /// Rotates an element's relative position by a quarter turn inside a w×h frame. The
        /// position is moved into coordinates centered on the frame and on the element, rotated,
        /// then moved back using the element's model as it stands after Rotate. Example with w = h
        /// = 3, a 1×1 element at (0,0) and angle 1: centering gives (-1,-1), rotation gives (1,-1),
        /// and recentering gives (2,0) before the offset read from di is added.
        /// </summary>
        public static void RotateBuildingElementInstance(BuildingElementInstance elementInstance, int angle, int w, int h) {
            float relX = elementInstance.relativePosition.x;
            float relY = elementInstance.relativePosition.y;
            // Subtracting (w-1)/2 puts the frame's middle at 0; for w = 3 that subtracts 1.
            relX -= (w - 1) / 2f;
            relY -= (h - 1) / 2f;

            // Shifting by the element's own half size makes the element rotate around its center
            // instead of its corner.
            PhysicsModel entityModel = elementInstance.GetEntity().physicsModel;
            relX += (entityModel.Width - 1) / 2f;
            relY += (entityModel.Height - 1) / 2f;

            // The di offset for the current orientation is applied before the turn when angle is
            // -1, and after the turn, using the new orientation, when angle is 1.
            if (angle == -1) {
                relX -= elementInstance.buildingElement.di[elementInstance.orientation];
            }

            // Quarter-turn rotation: angle 1 maps (x,y) to (-y,x), and angle -1 maps (x,y) to
            // (y,-x).
            float tmp = relY * -1 * angle;
            relY = relX * angle;
            relX = tmp;

            // Rotate is called with the opposite sign of angle.
            elementInstance.Rotate(-angle);

            if (angle == 1) {
                relX += elementInstance.buildingElement.di[elementInstance.orientation];
            }

            // The physics model is read again after Rotate so that recentering uses the element's
            // footprint after the rotation.
            entityModel = elementInstance.GetEntity().physicsModel;
            relX -= (entityModel.Width - 1) / 2f;
            relY -= (entityModel.Height - 1) / 2f;

            relX += (w - 1) / 2f;
            relY += (h - 1) / 2f;

            // The int casts truncate toward zero.
            elementInstance.relativePosition.x = (int)relX;
            elementInstance.relativePosition.y = (int)relY;
        }

        /// <summary>
        /// Always turns the building by a quarter turn with d = 1. Every element is rotated in the
        /// same square frame, the element layout is then passed to OptimizeElementsPosition, and
        /// the constraints grid is rotated by the same step.
        /// </summary>
        public static void RotateBuilding(Building.Building building) {

            int d = 1;

            List<BuildingElementInstance> elementInstances = building.GetElementInstances(false);

            // A square frame sized by the larger side gives every element the same center of
            // rotation, even when the building is not square.
            int maxWH = Mathf.Max(building.physicsModel.Width, building.physicsModel.Height);

            foreach (BuildingElementInstance elementInstance in elementInstances) {
                MapUtility.RotateBuildingElementInstance(elementInstance, d, maxWH, maxWH);
            }

            building.OptimizeElementsPosition(true, false);

            // Constraints are converted to a plain array, rotated with the same direction d, and
            // converted back into their stored form.
            building.constraints = GameObjectArray.RealArrayToFakeArray(Utility.RotateRectangleArray(GameObjectArray.FakeArrayToRealArray(building.constraints), d, null));
        }

        public static Vector2 CellPositionToTransformPosition(MapCell mapCell) {
            return CellPositionToTransformPosition(mapCell.I, mapCell.J, mapCell.Altitude);
        }

        /// <summary>
        /// Projection without altitude; it matches the three-argument form with altitude 0, so cell
        /// (2,0) maps to (W, -H).
        /// </summary>
        public static Vector2 CellPositionToTransformPosition(int i, int j) {
            return new Vector2(
                (i - j) * MapCell.CELL_WIDTH / 2f,
                -(i + j) * MapCell.CELL_HEIGHT / 2f
                );
        }

        /// <summary>
        /// Isometric projection: x grows with i-j, and y drops by H/2 for each step in i+j, raised
        /// by the altitude in world units.
        /// </summary>
        public static Vector2 CellPositionToTransformPosition(int i, int j, int altitude) {
            return new Vector2(
                (i - j) * MapCell.CELL_WIDTH / 2f,
                altitude - (i + j) * MapCell.CELL_HEIGHT / 2f
                );
        }

        /// <summary>
        /// Each entity is added at its own positionOnMap.
        /// </summary>
        public static void AddMapEntitiesWithFadeIn(List<MapEntity> entities, LevelMap levelMap, bool addEntityToParent) {
            foreach(MapEntity entity in entities)
                MapUtility.AddMapEntityWithFadeIn(entity, levelMap, entity.positionOnMap, addEntityToParent);
        }

        public static void RemoveMapEntitiesWithFadeOut(List<MapEntity> entities, LevelMap levelMap, bool destroyEntity = true) {
            foreach (MapEntity entity in entities)
                MapUtility.RemoveMapEntityWithFadeOut(entity, levelMap, destroyEntity);
        }

        public static void AddMapEntityWithFadeIn(MapEntity newEntity, LevelMap levelMap, Vector2I position, bool addEntityToParent = true, float duration = MapEntityRenderer.DEFAULT_FADE_DURATION) {

            // The renderer is fetched before the entity is added to the map, and the fade starts
            // only after the add; entities with no renderer are added with no fade.
            MapEntityRenderer mapEntityRenderer = newEntity.GetComponent<MapEntityRenderer>();
            levelMap.AddEntity(newEntity, position.x, position.y, addEntityToParent);
            if (mapEntityRenderer != null) {
                mapEntityRenderer.FadeIn(duration);
            }
        }

        public static void RemoveMapEntityWithFadeOut(MapEntity entity, LevelMap levelMap, bool destroyEntity = true, float duration = MapEntityRenderer.DEFAULT_FADE_DURATION) {
            MapEntityRenderer mapEntityRenderer = entity.GetComponent<MapEntityRenderer>();
                
            // When a renderer exists, removal is handed to FadeOutThenDelete and this method does
            // not call RemoveEntity itself; without a renderer the entity is removed from the map
            // at once.
            if(mapEntityRenderer != null)
                mapEntityRenderer.FadeOutThenDelete(destroyEntity, duration);
            else
                levelMap.RemoveEntity(entity, destroyEntity);
        }


        public static int GetLineIndex(Vector2I cellPos) {
            return GetLineIndex(cellPos.x, cellPos.y);
        }

        /// <summary>
        /// Cells with the same i+j share the same screen y in the projection above, so this index
        /// groups the cells drawn on one horizontal line.
        /// </summary>
        public static int GetLineIndex(int cellI, int cellJ) {
            return cellI + cellJ;
        }

        /// <summary>
        /// With firstFloor 1 this tests the Center part on absolute floor 1, FloorEnum.Floor1.
        /// </summary>
        public static bool PhysicallyOccupiesCenter(MapEntity mapEntity, MapCell cell) {
            return Collides(mapEntity, cell, Physics.Physics.FloorPartEnum.Center);
        }

        /// <summary>
        /// firstFloor 0 targets the Center part on the underwater floor.
        /// </summary>
        public static bool PhysicallyOccupiesWaterCenter(MapEntity mapEntity, MapCell cell) {
            return Collides(mapEntity, cell, new PhysicalSpace[]{ new PhysicalSpace() { floor = 0, part = Physics.Physics.FloorPartEnum.Center } }, 0);
        }

        /// <summary>
        /// firstFloor -1 targets the Center part on the terrain floor.
        /// </summary>
        public static bool PhysicallyOccupiesTerrain(MapEntity mapEntity, MapCell cell) {
            return Collides(mapEntity, cell, new PhysicalSpace[]{ new PhysicalSpace() { floor = 0, part = Physics.Physics.FloorPartEnum.Center } }, -1);
        }

        public static bool Collides(MapEntity mapEntity, MapCell cell, Physics.Physics.FloorPartEnum floorPartEnum) {
            return Collides(mapEntity, cell, new PhysicalSpace[]{ new PhysicalSpace() { floor = 0, part = floorPartEnum } }, 1);
        }

        /// <summary>
        /// Converts the map cell into the entity's local coordinates and compares its spaces there,
        /// on its own first floor, with the given spaces on firstFloor.
        /// </summary>
        public static bool Collides(MapEntity mapEntity, MapCell cell, PhysicalSpace[] physicalSpaces, int firstFloor) {
            PhysicalSpace[] entitySpaces = mapEntity.physicsModel.GetSpacesAt(cell.I - mapEntity.positionOnMap.x, cell.J - mapEntity.positionOnMap.y);
            return Physics.Physics.Collides(entitySpaces, mapEntity.firstFloor, physicalSpaces, firstFloor);
        }
  
        /// <summary>
        /// Integer division picks the middle cell: an entity at x = 5 with width 3 has center x 6,
        /// and with width 2 the center x is also 6.
        /// </summary>
        public static Vector2I GetCenterPosition(MapEntity mapEntity) {
            return new Vector2I(mapEntity.positionOnMap.x + mapEntity.physicsModel.Width / 2, mapEntity.positionOnMap.y + mapEntity.physicsModel.Height / 2);
        }



        /// <summary>
        /// Returns the components it changed, which is an empty list when nothing was adjusted;
        /// only SimpleRenderer is checked.
        /// </summary>
        public static List<MonoBehaviour> TryCleanEntity(MapEntity entity) {
            List<MonoBehaviour> monoBehavioursCleaned = new List<MonoBehaviour>();

            SimpleRenderer simpleRenderer = entity.GetComponent<SimpleRenderer>();
            if (simpleRenderer != null) {
                if(simpleRenderer.graphics == null) {
                    Debug.Log(entity.name + "'s SimpleRenderer has no graphics");
                } else {
                    // A skin index beyond the graphics' skin count is clamped to the last skin.
                    if (simpleRenderer.skinIndex >= simpleRenderer.graphics.SkinCount) {
                        simpleRenderer.skinIndex = simpleRenderer.graphics.SkinCount - 1;
                        monoBehavioursCleaned.Add(simpleRenderer);
                    }
                }
            }

            return monoBehavioursCleaned;
        }
    }
}
