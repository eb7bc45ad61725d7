/*
 * Map overlay that shows a building site's construction progress as a bar filled by the share of
 * required build time already spent.
 */
using UnityEngine;
using Jalmeria.Building;

namespace Jalmeria.UI.MapUI
{
    public class BuildingSiteUIOnMap : UIOnMap
    {
        public UIOnMapBar bar;

        private Building.Building building;

        public void SetBuilding(Building.Building building)
        {
            this.building = building;
            UpdateBar();
        }

        public void UpdateBar(bool tween = false, float tweenTime = 1f)
        {
            // For example, 30 spent of 120 required fills a quarter of the bar.
            bar.SetFillPercentage((float)building.spentBuildTime / building.requiredBuildTime, tween, tweenTime);
        }
    }
}
