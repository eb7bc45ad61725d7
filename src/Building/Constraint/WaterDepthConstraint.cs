/*
 * Sets bounds on a cell's water depth. The before pair decides whether the current depth is
 * acceptable, and the after pair is what AdjustWaterDepth clamps the depth to. Setting a bound to
 * -1 turns it off.
 */
using Jalmeria.Map;
using Jalmeria.Map.Renderer;
using UnityEngine;

namespace Jalmeria.Building.Constraint
{
    public class WaterDepthConstraint : MonoBehaviour
    {
        public int min_depth_before_adjusting;
        public int max_depth_before_adjusting;
        public int min_depth_after_adjusting;
        public int max_depth_after_adjusting;

        public bool IsValid(int waterHeight)
        {
            // Both bounds are inclusive: with min 1 and max 3, depths 1 to 3 pass while 0 and 4
            // fail.
            return (min_depth_before_adjusting == -1 || waterHeight >= min_depth_before_adjusting) && (max_depth_before_adjusting == -1 || !(waterHeight > max_depth_before_adjusting));
        }

        /// <summary>
        /// Expects a WaterRenderer in the cell. It clamps the water height and moves the terrain
        /// altitude by the opposite amount, so terrain plus water stays the same: altitude 2 with
        /// water 4 and an after-max of 2 becomes altitude 4 with water 2.
        /// </summary>
        public void AdjustWaterDepth(MapCell cell, LevelMap levelMap)
        {
            WaterRenderer waterRenderer = MapUtility.GetEntityComponentInCell<WaterRenderer>(cell, null);
            int oldHeight = waterRenderer.height;
            int newHeight = oldHeight;
            if (min_depth_after_adjusting != -1)
            {
                newHeight = Mathf.Max(min_depth_after_adjusting, newHeight);
            }
            if (max_depth_after_adjusting != -1)
            {
                newHeight = Mathf.Min(max_depth_after_adjusting, newHeight);
            }
            if (newHeight != oldHeight)
            {
                cell.Altitude += oldHeight - newHeight;
                waterRenderer.height = newHeight;
                waterRenderer.UpdateRenderer(levelMap);
            }
        }
    }
}
