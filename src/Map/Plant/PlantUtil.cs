/*
 * Runs the plant simulation for one turn and provides the placement rules it relies on. Every
 * entity on the map goes through three steps in order: fertilizers raise nearby fertility and may
 * swap in a dirt variant, spawners add new entities on free cells around them, and timed
 * components replace an entity once its delay has passed. Placement checks combine map bounds,
 * plant needs such as no water and enough fertility, and collision tests from MapUtility.
 * Replacements are centered on the old entity and inherit its skin and its appearance turns by
 * code.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using Jalmeria.Map.Renderer;

namespace Jalmeria.Map.Plant {
    public static class PlantUtil {

        public static void ProcessNewTurn(LevelMap levelMap) {
            List<MapEntity> allMapEntities = Utility.FilterNonDestroyedMapEntities(levelMap.GetEntities()); // Copy to avoid concurrency

            for (int i = 0; i < allMapEntities.Count; i++) {

                MapEntity mapEntity = allMapEntities[i];
                // Every radius below is measured from this center cell.
                Vector2I centerPosition = MapUtility.GetCenterPosition(mapEntity);

                //FERTILIZER
                Fertilizer fertilizer = mapEntity.GetComponent<Fertilizer>();
                if (fertilizer != null) {
                    // The loops cover a square of the truncated radius, and the distance test uses
                    // the float radius. Radius 1 keeps 5 cells, a plus shape; radius 1.5 keeps all
                    // 9 cells, since the corner distance 2 is at most 2.25.
                    for (int relCellI = -(int)fertilizer.radius; relCellI <= (int)fertilizer.radius; relCellI++) {
                        for (int relCellJ = -(int)fertilizer.radius; relCellJ <= (int)fertilizer.radius; relCellJ++) {
                            if (relCellI * relCellI + relCellJ * relCellJ <= fertilizer.radius * fertilizer.radius) {
                                MapCell cell = levelMap.GetCellIfPossible(centerPosition.x + relCellI, centerPosition.y + relCellJ);
                                if (cell != null) {
                                    Fertilizable fertilizable = MapUtility.GetEntityComponentInCell<Fertilizable>(cell);

                                    if (fertilizable != null) {
                                        Fertilizable newFertilizable = null;

                                        // Fertility rises only when the step is positive and the
                                        // value is still below the cap, and it never exceeds
                                        // maxFertility. For example, fertility 1.5 with step 1 and
                                        // cap 3 becomes 2.5.
                                        if( fertilizer.fertilityStep > 0 && fertilizable.fertility < fertilizer.maxFertility ) {
                                            fertilizable.fertility = Mathf.Min(fertilizable.fertility + fertilizer.fertilityStep, fertilizer.maxFertility);

                                            // When fertility reaches 2 and a dirt prefab is set, a
                                            // new instance of that prefab is created to replace
                                            // the current entity.
                                            if(fertilizable.fertility >= 2 && fertilizable.withDirtPrefab != null) {
                                                newFertilizable = GameObject.Instantiate(fertilizable.withDirtPrefab);
                                            }
                                        }

                                        if ( newFertilizable != null ) {
                                            // The replacement keeps the raised fertility before it
                                            // takes the old entity's place on the map.
                                            newFertilizable.fertility = fertilizable.fertility;
                                            levelMap.ReplaceEntity(fertilizable.GetComponent<MapEntity>(), newFertilizable.GetComponent<MapEntity>());
                                        }
                                    }
                                }
                            }
                    	}
                	}
                }

                //ENTITY SPAWNER
                EntitySpawner spawner = mapEntity.GetComponent<EntitySpawner>();
                if( spawner != null ) {

                    List<MapCell> cells = new List<MapCell>();

                    for (int relCellI = -(int)spawner.radius; relCellI <= (int)spawner.radius; relCellI++) {
                        for (int relCellJ = -(int)spawner.radius; relCellJ <= (int)spawner.radius; relCellJ++) {
                            if (relCellI * relCellI + relCellJ * relCellJ <= spawner.radius * spawner.radius) {
                                MapCell cell = levelMap.GetCellIfPossible(centerPosition.x + relCellI, centerPosition.y + relCellJ);
                                // Only cells where the spawned prefab would fit right now are
                                // candidates.
                                if (cell != null && CanAddEntity(spawner.spawn, cell.Position, levelMap, null) ) {
                                    cells.Add(cell);
                                }
                            }
                        }
                    }

                    // The expected count is the number of candidates times amount. The whole part
                    // always spawns, and one more spawns with probability equal to the fraction.
                    // Example: 7 cells × 0.3 = 2.1 gives 2 spawns, plus a third 10% of the time.
                    float amount = cells.Count * spawner.amount;
                    float intAmount = Mathf.FloorToInt(amount);
                    amount -= intAmount;
                    if( amount > 0 && UnityEngine.Random.Range(0f, 1f) < amount ) {
                        intAmount++;
                    }

                    for(int j = 0; j < intAmount; j++) {
                        MapCell cell = cells[UnityEngine.Random.Range(0, cells.Count)];
                        // Each chosen cell is removed so that no cell receives two spawns.
                        cells.Remove( cell );

                        MapEntity newEntity = GameObject.Instantiate(spawner.spawn);
                        newEntity.name = spawner.spawn.name;

                        MapUtility.AddMapEntityWithFadeIn(newEntity, levelMap, cell.Position, true, MapEntityRenderer.DEFAULT_FADE_DURATION);

                        ChangingWithTime[] changesWithTimes = newEntity.GetComponents<ChangingWithTime>();
                        for (int k = 0; k < changesWithTimes.Length; k++) {
                            // A new spawn starts its timers at the current turn.
                            changesWithTimes[k].appearanceTurn = Level.Instance.turn;
                        }
                    }
                }

                //CHANGING WITH TIME
                ChangingWithTime[] changingWithTimes = mapEntity.GetComponents<ChangingWithTime>(); // Several components may call the same function (support more than 2)
                bool hasReplaced = false; // Checks that we don't modify the map entity twice
                for(int i2 = 0; i2 < changingWithTimes.Length &&!hasReplaced; i2++) {
                    ChangingWithTime changingWithTime = changingWithTimes[i2];
                    // Example: appearanceTurn 3 with delay 5 becomes due at turn 8.
                    if(changingWithTime.appearanceTurn + changingWithTime.delay <= Level.Instance.turn) {

                        // With no replacement the entity simply fades out. Otherwise the
                        // replacement must fit at the old entity's centered position, with the old
                        // entity ignored in the collision test.
                        if(changingWithTime.replacementEntity == null || CanAddEntity(changingWithTime.replacementEntity, GetNextEntityPosition(mapEntity, changingWithTime.replacementEntity), levelMap, mapEntity)) {

                            // The new entity is added before the old one starts fading out.
                            AddNextEntity(changingWithTime.replacementEntity, mapEntity, levelMap, MapEntityRenderer.DEFAULT_FADE_DURATION);
                            MapUtility.RemoveMapEntityWithFadeOut(mapEntity, levelMap, true, MapEntityRenderer.DEFAULT_FADE_DURATION);

                            hasReplaced = true;
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Returns false when the prefab's footprint at position leaves the size×size map. A prefab
        /// with a Plant also needs its center cell to be free of water and to have a Fertilizable
        /// with at least the required fertility. Finally, any blocking collision rejects the
        /// placement, with replacedEntity ignored.
        /// </summary>
        public static bool CanAddEntity(MapEntity mapEntityPrefab, Vector2I position, LevelMap levelMap, MapEntity replacedEntity = null) {
            if (position.x < 0 || position.y < 0 || position.x + mapEntityPrefab.physicsModel.Width > levelMap.size || position.y + mapEntityPrefab.physicsModel.Height > levelMap.size) // Outside the map
                return false;

            Plant plant = mapEntityPrefab.GetComponent<Plant>();
            if( plant != null ) {
                // The center cell is the prefab's GetCenterPosition result plus position.
                MapCell centerCell = levelMap.GetCell(MapUtility.GetCenterPosition(mapEntityPrefab) + position);
                if( MapUtility.GetWaterHeight(centerCell) > 0 )
                    return false;

                Fertilizable fertilizable = MapUtility.GetEntityComponentInCell<Fertilizable>(centerCell);
                if (fertilizable == null || fertilizable.fertility < plant.requiredFertility) {
                    return false;
                }
            }
            if (MapUtility.GetCollidingEntities(levelMap, mapEntityPrefab, position.x, position.y, false, replacedEntity).Count > 0) // Collides with other entity
                return false;

            return true;
        }

        public static Vector2I GetNextEntityPosition(MapEntity oldEntity, MapEntity newEntity) {
            // Aligns the new entity's center with the old one: an old 3×3 entity at (4,4) has
            // center (5,5), so a 1×1 entity goes at (5,5) and a 2×2 entity goes at (4,4).
            return MapUtility.GetCenterPosition(oldEntity) - new Vector2I(newEntity.physicsModel.Width / 2, newEntity.physicsModel.Height / 2);
        }

        /// <summary>
        /// Returns null and adds nothing when the prefab is null. Otherwise it clones the prefab
        /// under the prefab's name, carries over state from the old entity and adds the clone at
        /// the centered position with a fade in.
        /// </summary>
        public static MapEntity AddNextEntity(MapEntity newEntityPrefab, MapEntity oldEntity, LevelMap levelMap, float fadeInDuration = MapEntityRenderer.DEFAULT_FADE_DURATION) {
            if (newEntityPrefab != null) {
                MapEntity newEntity = GameObject.Instantiate(newEntityPrefab); // Clone        
                newEntity.name = newEntityPrefab.name;

                SimpleRenderer newSimpleRenderer = newEntity.GetComponent<SimpleRenderer>();
                if (newSimpleRenderer != null) {
                    SimpleRenderer simpleRenderer = oldEntity.GetComponent<SimpleRenderer>();
                    if (simpleRenderer != null)
                        newSimpleRenderer.skinIndex = GetNextEntitySkinIndex(simpleRenderer, newSimpleRenderer);
                }

                ChangingWithTime[] changingWithTimes = newEntity.GetComponents<ChangingWithTime>(); // Several components may call the same function (support more than 2)
                for(int i = 0; i < changingWithTimes.Length; i++) {
                    ChangingWithTime oldChangingWithTime = GetChangingWithTime(oldEntity, changingWithTimes[i].code);
                    // A timer whose code matches one on the old entity keeps that appearance turn;
                    // any other timer starts at the current turn.
                    changingWithTimes[i].appearanceTurn = oldChangingWithTime != null ? oldChangingWithTime.appearanceTurn : Level.Instance.turn;
                }

                MapUtility.AddMapEntityWithFadeIn(newEntity, levelMap, GetNextEntityPosition(oldEntity, newEntity), true, fadeInDuration);
                return newEntity;
            }
            return null;
        }

        public static ChangingWithTime GetChangingWithTime(MapEntity mapEntity, string code) {
            // A code of length zero returns null without searching.
            if (code.Length > 0) {
                ChangingWithTime[] changingWithTimes = mapEntity.GetComponents<ChangingWithTime>();
                for (int i = 0; i < changingWithTimes.Length; i++) {
                    if (changingWithTimes[i].code.Equals(code))
                        return changingWithTimes[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Keeps the old skin index when both graphics have the same skin count; otherwise it picks
        /// a random index from 0 to skinCount-1, since the int Range excludes its maximum.
        /// </summary>
        public static int GetNextEntitySkinIndex(SimpleRenderer simpleRenderer, SimpleRenderer newSimpleRenderer)
        {
            int skinCount = newSimpleRenderer.graphics.SkinCount;
            if (skinCount == simpleRenderer.graphics.SkinCount)
                return simpleRenderer.skinIndex;
            return UnityEngine.Random.Range(0, skinCount);
        }

        public static float GetFertility(MapCell cell)
        {
            Fertilizable fertilizable = MapUtility.GetEntityComponentInCell<Fertilizable>(cell);
            // Returns -1 when the cell has no Fertilizable.
            return fertilizable == null ? -1 : fertilizable.fertility;
        }

        public static bool CanManuallyPlantOnCell(MapCell cell) {
            Fertilizable fertilizable = MapUtility.GetEntityComponentInCell<Fertilizable>(cell);
            // True only for a Fertilizable with no dirt variant set.
            return fertilizable != null && fertilizable.withDirtPrefab == null;
        }
    }
}
