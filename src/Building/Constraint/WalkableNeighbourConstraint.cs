/*
 * Decides whether a building cell can be reached on foot from at least one of its four edge
 * neighbours. It compares effective altitudes, which are terrain altitude plus water height. A
 * neighbour with water must also hold a walkable-ground entity that is not marked for destroy.
 */
using Jalmeria.Map;
using Jalmeria.Map.Renderer;
using UnityEngine;

namespace Jalmeria.Building.Constraint
{
    public class WalkableNeighbourConstraint : MonoBehaviour
    {
        /// <summary>
        /// Offsets for the four edge neighbours; diagonal cells are never checked.
        /// </summary>
        private static readonly Vector2I[] NEIGHBOUR_POSITIONS = new Vector2I[] { new Vector2I(-1, 0), new Vector2I(1, 0), new Vector2I(0, -1), new Vector2I(0, 1) };

        public bool HasWalkableNeighbour(LevelMap levelMap, MapCell cell)
        {
            foreach (Vector2I neighbourPosition in NEIGHBOUR_POSITIONS)
            {
                // Neighbours for which GetCellIfPossible gives null are skipped rather than
                // counted as blocked.
                MapCell neighbourCell = levelMap.GetCellIfPossible(cell.Position + neighbourPosition);
                if (neighbourCell != null)
                {
                    if (CanWalk(cell, neighbourCell))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// A neighbour with water needs a WalkableGround entity that is not marked for destroy.
        /// When both cells have water, their surfaces must be exactly equal. In every other case
        /// the gap may be at most maxAltitudeDiffToWalk. Example: a dry cell at 5 and a neighbour
        /// at 3 with water 1 and a dock give 5 and 4, which is walkable when the limit is at least
        /// 1.
        /// </summary>
        private bool CanWalk(MapCell cell, MapCell neighbourCell)
        {
            int waterHeight = MapUtility.GetWaterHeight(cell);
            int altitude = waterHeight + cell.Altitude;

            int neighbourWaterHeight = MapUtility.GetWaterHeight(neighbourCell);
            int neighbourAltitude = neighbourWaterHeight + neighbourCell.Altitude;

            WalkableGround neighbourWalkableGround = MapUtility.GetEntityComponentInCell<WalkableGround>(neighbourCell, null);
            if (neighbourWaterHeight > 0)
            {
                if (neighbourWalkableGround == null || neighbourWalkableGround.GetComponent<MapEntity>().MarkedForDestroy)
                {
                    // there is water in the neighbour cell but no dock
                    return false;
                }
            }

            if (waterHeight > 0 && neighbourWaterHeight > 0)
            {
                // both are on water level
                if (altitude != neighbourAltitude)
                {
                    return false;
                }
            }
            else if (Mathf.Abs(altitude - neighbourAltitude) > GameConstants.Instance.maxAltitudeDiffToWalk)
            {
                return false;
            }
            return true;
        }
    }
}
