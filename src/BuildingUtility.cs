/*
 * Static helpers that total a building's build time and materials from its element instances,
 * check and apply its placement constraints on the level map, and turn it into rubble.
 * ManageConstraints makes a first pass over the constraint grid that checks water depth,
 * dry-ground and shared-altitude rules while collecting cells. It then sets the renderer's forced
 * altitude and makes a second pass for walkable neighbours. Only when updateTerrain is set does it
 * level terrain and adjust water. TurnToRubble builds an occupancy grid, fills it with 2x2 then
 * 1x1 rubble, removes the building and plays its destroyed sound.
 */
using FMODUnity;
using Jalmeria.Building;
using Jalmeria.Building.Constraint;
using Jalmeria.Map;
using Jalmeria.Map.Physics;
using Jalmeria.Map.Renderer;
using Jalmeria.Recipe;
using Jalmeria.Village;
using System.Collections.Generic;
using UnityEngine;

namespace Jalmeria
{
    public static class BuildingUtility
    {
        /// <summary>
        /// Sums requiredTime over the instances from GetElementInstances(false) and rounds once at
        /// the end. Mathf.Round sends halves to the even integer, so times 1.2 and 1.3 total 2.5
        /// and give 2, not 3.
        /// </summary>
        public static int GetRequiredBuildTime(Building.Building building)
        {
            float time = 0;
            List<BuildingElementInstance> instances = building.GetElementInstances(false);
            foreach (BuildingElementInstance inst in instances)
            {
                time += inst.buildingElement.requiredTime;
            }
            return (int)Mathf.Round(time);
        }

        /// <summary>
        /// The first entries mirror buildingProcess.materialRequirements in order. Their listed
        /// quantities are discarded and rebuilt as the sum of materialQuantities over elements of
        /// this same process. After those come otherRequiredItems from every element, merged by
        /// similarity, so a match, even with a base entry, adds to that entry's count instead of
        /// adding a line. Example: two matching elements with materialQuantities {1.5, 0} and {2,
        /// 1} give 3.5 and 1, rounded to 4 and 1.
        /// </summary>
        public static List<MaterialRequirement> GetMaterialRequirements(Building.Building building)
        {
            List<MaterialRequirement> materialRequirements = new List<MaterialRequirement>();
            // Kept index-aligned with materialRequirements: every Add to one list is paired with
            // an Add to the other.
            List<float> quantities = new List<float>(); // as a float, for averages

            // initialize with base requirements; their quantities come from the elements below
            foreach (MaterialRequirement matRec in building.buildingProcess.materialRequirements)
            {
                materialRequirements.Add(matRec);
                quantities.Add(0);
            }

            foreach (BuildingElementInstance element in building.GetElementInstances(true))
            {
                // This is a reference comparison, so only elements built by this very process feed
                // the base quantities.
                if (element.buildingElement.constructiveProcess == building.buildingProcess)
                {
                    // if the element is beneficial to the building, get its quantitiy
                    for (int matIndex = 0; matIndex < building.buildingProcess.materialRequirements.Length; matIndex++)
                    {
                        // Assumes materialQuantities is index-parallel with the process's
                        // materialRequirements and at least as long.
                        quantities[matIndex] += element.buildingElement.materialQuantities[matIndex];
                    }
                }

                // get the other required items from all elements
                for (int i = 0; i < element.buildingElement.otherRequiredItems.Length; i++)
                {
                    MaterialRequirement matReq = element.buildingElement.otherRequiredItems[i];
                    // The first similar entry in list order wins, whether it is a base requirement
                    // or an item added earlier.
                    int similarIndex = FindSimilarMaterialRequirementIndex(materialRequirements, matReq);
                    if (similarIndex == -1)
                    {
                        // nothing found, create one
                        materialRequirements.Add(matReq);
                        quantities.Add(0);
                        // The new entry is last, so its index is Count - 1, and its quantity
                        // starts at 0 before the add below.
                        similarIndex = materialRequirements.Count - 1;
                    }
                    quantities[similarIndex] += matReq.quantity;
                }
            }

            // fix quantities
            for (int i = 0; i < materialRequirements.Count; i++)
            {
                MaterialRequirement mr = materialRequirements[i];
                // RoundToInt also sends halves to even, so 2.5 becomes 2 and 3.5 becomes 4.
                mr.quantity = Mathf.RoundToInt(quantities[i]);
                materialRequirements[i] = mr;
            }

            return materialRequirements;
        }

        /// <summary>
        /// Linear scan that returns the index of the first entry for which matReq.IsSimilarTo
        /// reports true, or -1 when the list is empty or nothing matches.
        /// </summary>
        public static int FindSimilarMaterialRequirementIndex(List<MaterialRequirement> matReqs, MaterialRequirement matReq)
        {
            for (int i = 0; i < matReqs.Count; i++)
            {
                if (matReq.IsSimilarTo(matReqs[i]))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Runs the same checks and terrain changes as the overload below, but discards the
        /// per-cell validity grid.
        /// </summary>
        public static bool ManageConstraints(Building.Building building, LevelMap levelMap, Vector2I positionOnMap, bool updateTerrain)
        {
            bool[][] cellsValidity;
            return ManageConstraints(building, levelMap, positionOnMap, out cellsValidity, updateTerrain);
        }

        /// <summary>
        /// Constraint entry [i][j] applies to the map cell at positionOnMap + (i, j). Returns false
        /// if any rule fails. cellsValidity marks the failing cells, except that the
        /// altitude-spread rule clears only the overall result. The renderer's forced altitude is
        /// set on every call. Terrain altitude and water depth change only when updateTerrain is
        /// true, and only after every check has read the unmodified map.
        /// </summary>
        public static bool ManageConstraints(Building.Building building, LevelMap levelMap, Vector2I positionOnMap, out bool[][] cellsValidity, bool updateTerrain)
        {
            bool isValid = true;

            // variables for ReferenceAltitudeConstraint
            List<MapCell> referenceAltitudedCells = new List<MapCell>();
            // These track the spread and running integer average of terrain altitude over dry
            // cells that carry a ReferenceAltitudeConstraint.
            int? minAltitude = null;
            int? maxAltitude = null;
            int averageAltitude = 0;

            // variables for waterDepth constraints
            Dictionary<MapCell, WaterDepthConstraint> waterDepthConstraints = new Dictionary<MapCell, WaterDepthConstraint>();

            // variables for water cells with a reference altitude constraint
            int? referenceWaterSurfaceAltitude = null;

            // The column length is taken from row 0, so the grid is expected to be rectangular.
            // The loops below only ever write false.
            cellsValidity = Utility.InitArray(building.constraints.Length, building.constraints[0].Length, true);

            for (int i = 0; i < building.constraints.Length; i++)
            {
                for (int j = 0; j < building.constraints[i].Length; j++)
                {
                    GameObject constraint = building.constraints[i][j];
                    ReferenceAltitudeConstraint referenceAltitudeConstraint = constraint.GetComponent<ReferenceAltitudeConstraint>();
                    WaterDepthConstraint waterDepthConstraint = constraint.GetComponent<WaterDepthConstraint>();
                    NoWaterConstraint noWaterConstraint = constraint.GetComponent<NoWaterConstraint>();

                    MapCell cell = levelMap.GetCell(positionOnMap.x + i, positionOnMap.y + j);
                    WaterRenderer waterRenderer = MapUtility.GetEntityComponentInCell<WaterRenderer>(cell, null);
                    // A cell without a WaterRenderer counts as dry, with water height 0; total
                    // altitude is the water surface.
                    int waterHeight = waterRenderer == null ? 0 : waterRenderer.height;
                    int elementTotalAltitude = waterHeight + cell.Altitude;

                    // A water-depth constraint takes precedence: when one is present, this else-if
                    // chain ignores any NoWaterConstraint on the same object.
                    if (waterDepthConstraint != null)
                    {
                        if (!waterDepthConstraint.IsValid(waterHeight))
                        {
                            cellsValidity[i][j] = isValid = false;
                        }

                        if (referenceAltitudeConstraint != null)
                        {
                            // The first such water cell sets the shared surface and so never fails
                            // this check; every later one must match it exactly. Example: surfaces
                            // 12, 12 and 13 leave only the third cell invalid.
                            if (!referenceWaterSurfaceAltitude.HasValue)
                            {
                                referenceWaterSurfaceAltitude = elementTotalAltitude;
                            }
                            else if (referenceWaterSurfaceAltitude != elementTotalAltitude)
                            {
                                cellsValidity[i][j] = isValid = false;
                            }
                        }

                        // Each cell is visited once, so no key is added twice; the entries are
                        // used by AdjustWaterDepth when updateTerrain is set.
                        waterDepthConstraints.Add(cell, waterDepthConstraint);
                    }
                    else if (noWaterConstraint != null)
                    {
                        // Any water at all fails a no-water cell, and that cell is then left out
                        // of the altitude averaging.
                        if (waterHeight > 0)
                        {
                            cellsValidity[i][j] = isValid = false;
                        }
                        else if (referenceAltitudeConstraint != null)
                        {
                            // Running mean with integer division at each step, so it truncates as
                            // it goes: altitudes 10, 11 and 13 give 10, then 21/2 = 10, then 33/3
                            // = 11, while the exact mean is 11.33.
                            averageAltitude = (averageAltitude * referenceAltitudedCells.Count + cell.Altitude) / (referenceAltitudedCells.Count + 1);
                            minAltitude = !minAltitude.HasValue ? cell.Altitude : Mathf.Min(minAltitude.Value, cell.Altitude);
                            maxAltitude = !maxAltitude.HasValue ? cell.Altitude : Mathf.Max(maxAltitude.Value, cell.Altitude);
                            referenceAltitudedCells.Add(cell);
                        }
                    }
                }
            }

            // mark as invalid if altitude difference is too big
            if (maxAltitude.HasValue)
            {
                // Min and max are set together, so diff has a value here. Example: altitudes 3 to
                // 7 give 4, which fails when maxAltitudeDiffToBuild is below 4.
                int? diff = maxAltitude - minAltitude;
                if (diff.HasValue && diff.Value > GameConstants.Instance.maxAltitudeDiffToBuild)
                {
                    isValid = false;
                }
            }

            // Adjust building rendering altitude
            BuildingRenderer br = building.GetComponent<BuildingRenderer>();
            // This is set even when updateTerrain is false, so it also applies during checks that
            // leave the map untouched.
            br.useForcedAltitude = true;
            // With firstFloor 0, the altitude is the shared water surface from the first pass, or
            // 0 when no water cell set one, less a fixed 66. Otherwise it is the truncated average
            // of the levelled dry cells, which is 0 when there were none.
            if (building.firstFloor == 0)
            {
                br.forcedAltitude = (referenceWaterSurfaceAltitude ?? 0) - 66;
            }
            else
            {
                br.forcedAltitude = averageAltitude;
            }

            // manage walkable neighbour constraints
            for (int i = 0; i < building.constraints.Length; i++)
            {
                for (int j = 0; j < building.constraints[i].Length; j++)
                {
                    // The second pass runs before any terrain change, so walkability is judged on
                    // the map as it stands.
                    GameObject constraint = building.constraints[i][j];
                    WalkableNeighbourConstraint walkableNeighbourConstraint = constraint.GetComponent<WalkableNeighbourConstraint>();
                    MapCell cell = levelMap.GetCell(positionOnMap.x + i, positionOnMap.y + j);
                    if (walkableNeighbourConstraint != null)
                    {
                        bool valid = walkableNeighbourConstraint.HasWalkableNeighbour(levelMap, cell);
                        if (!valid)
                        {
                            cellsValidity[i][j] = isValid = false;
                        }
                    }   
                }
            }

            if (updateTerrain)
            {
                // adjust altitude of every cell where there is a reference altitude constraint
                if (minAltitude.HasValue)
                {
                    // Every collected reference-altitude dry cell gets the truncated average;
                    // these changes are applied whatever isValid came out as.
                    foreach (MapCell c in referenceAltitudedCells)
                    {
                        c.Altitude = averageAltitude;
                    }
                }

                // adjust water depth based on water depth constraints
                foreach (KeyValuePair<MapCell, WaterDepthConstraint> kv in waterDepthConstraints)
                {
                    // Clamps each collected cell's water to its after-adjusting bounds and moves
                    // the terrain so the water surface stays where it was.
                    kv.Value.AdjustWaterDepth(kv.Key, levelMap);
                }
            }
            return isValid;
        }

        /// <summary>
        /// 2x2 pieces claim free space first and 1x1 pieces fill whatever is left of the occupancy
        /// grid. Then the building is removed and its sound is played. With both rubble arrays
        /// empty, no rubble is placed but the building is still removed.
        /// </summary>
        public static void TurnToRubble(Building.Building building, LevelMap levelMap)
        {
            bool[][] grid = InitRubbleGrid(building, levelMap);

            // Random.Range(0, 0) would give index 0, so an empty prefab array must not reach the
            // random pick.
            if (building.buildingProcess.rubbles2x2.Length > 0)
            {
                PlaceRubble2x2(building, levelMap, grid);
            }

            if (building.buildingProcess.rubbles1x1.Length > 0)
            {
                PlaceRubble1x1(building, levelMap, grid);
            }

            RemoveBuildingFromMap(building, levelMap);

            RuntimeManager.PlayOneShot(building.buildingProcess.buildingDestroyedSound);
        }

        /// <summary>
        /// Gives each grid cell still marked true one randomly chosen 1x1 rubble at
        /// building.positionOnMap + (i, j) and clears the mark. Integer Random.Range excludes its
        /// upper bound, so the prefab index stays in range.
        /// </summary>
        private static void PlaceRubble1x1(Building.Building building, LevelMap levelMap, bool[][] grid)
        {
            for (int i = 0; i < grid.Length; i++)
            {
                for (int j = 0; j < grid[0].Length; j++)
                {
                    if (grid[i][j])
                    {
                        MapEntity prefab = building.buildingProcess.rubbles1x1[Random.Range(0, building.buildingProcess.rubbles1x1.Length)];
                        MapEntity rubble = Object.Instantiate(prefab);
                        rubble.positionOnMap = new Vector2I(i, j) + building.positionOnMap;
                        levelMap.AddEntity(rubble, true);
                        grid[i][j] = false;
                    }
                }
            }
        }

        /// <summary>
        /// Candidates are true cells that can be the smallest-index corner of a square, which
        /// excludes the last column and row so that x + 1 and y + 1 stay in bounds. They are tried
        /// in random order, and one is placed only if all four of its cells are still free.
        /// Example: a 3 by 2 grid that is all true has candidates (0,0) and (1,0). If (1,0) is
        /// drawn first it covers x 1 to 2, so (0,0) fails and its two cells go to 1x1 rubble.
        /// </summary>
        private static void PlaceRubble2x2(Building.Building building, LevelMap levelMap, bool[][] grid)
        {
            List<Vector2I> rubblePlaceCandidates = new List<Vector2I>();
            for (int i = 0; i < grid.Length - 1; i++)
            {
                for (int j = 0; j < grid[0].Length - 1; j++)
                {
                    if (grid[i][j])
                    {
                        rubblePlaceCandidates.Add(new Vector2I(i, j));
                    }
                }   
            }

            while (rubblePlaceCandidates.Count > 0)
            {
                int chosenIndex = Random.Range(0, rubblePlaceCandidates.Count);
                Vector2I rubblePlaceCandidate = rubblePlaceCandidates[chosenIndex];
                // Each draw removes its candidate, so the loop ends after at most one try per
                // candidate.
                rubblePlaceCandidates.RemoveAt(chosenIndex);

                if (grid[rubblePlaceCandidate.x][rubblePlaceCandidate.y] 
                        && grid[rubblePlaceCandidate.x + 1][rubblePlaceCandidate.y]
                        && grid[rubblePlaceCandidate.x + 1][rubblePlaceCandidate.y + 1]
                        && grid[rubblePlaceCandidate.x][rubblePlaceCandidate.y + 1])
                {
                    MapEntity prefab = building.buildingProcess.rubbles2x2[Random.Range(0, building.buildingProcess.rubbles2x2.Length)];
                    MapEntity rubble = Object.Instantiate(prefab);
                    rubble.positionOnMap = rubblePlaceCandidate + building.positionOnMap;
                    levelMap.AddEntity(rubble, true);
                    grid[rubblePlaceCandidate.x][rubblePlaceCandidate.y]
                        = grid[rubblePlaceCandidate.x + 1][rubblePlaceCandidate.y]
                        = grid[rubblePlaceCandidate.x + 1][rubblePlaceCandidate.y + 1]
                        = grid[rubblePlaceCandidate.x][rubblePlaceCandidate.y + 1] 
                        = false;
                }
            }
        }

        /// <summary>
        /// Builds an occupancy grid indexed [x][y], physicsModel.Width by Height, with its origin
        /// at the building's positionOnMap. A cell is true when either MapUtility check reports
        /// that the building occupies the cell's center or its water center.
        /// </summary>
        private static bool[][] InitRubbleGrid(Building.Building building, LevelMap levelMap)
        {
            bool[][] grid = new bool[building.physicsModel.Width][];
            for (int i = 0; i < grid.Length; i++)
            {
                grid[i] = new bool[building.physicsModel.Height];
                for (int j = 0; j < grid[i].Length; j++)
                {
                    MapCell cell = levelMap.GetCell(building.positionOnMap.x + i, building.positionOnMap.y + j);
                    grid[i][j] = MapUtility.PhysicallyOccupiesCenter(building, cell) || MapUtility.PhysicallyOccupiesWaterCenter(building, cell);
                }
            }
            return grid;
        }

        /// <summary>
        /// Notifies the village first, and only when Village.Instance is not null, then removes the
        /// building entity from the level map.
        /// </summary>
        public static void RemoveBuildingFromMap(Building.Building building, LevelMap levelMap)
        {
            if (Village.Village.Instance != null)
            {
                Village.Village.Instance.BuildingDestroyed(building);
            }
            levelMap.RemoveEntity(building, true);
        }
    }
}
