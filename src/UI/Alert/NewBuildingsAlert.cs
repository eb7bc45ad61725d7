/*
 * Fills the new-buildings alert with one container per building group. Each container carries the
 * build tab's icon for that group, followed by a frame for each building in the group.
 */
using Jalmeria.Building;
using Jalmeria.EventReport;
using Jalmeria.Recipe;
using Jalmeria.UI.Build;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Jalmeria.UI.Alert
{
    public class NewBuildingsAlert : AbstractAlert
    {
        public GameObject recipeGroupListContainer;
        public GameObject groupContainerPrefab;
        public ItemTypeFrame itemTypeFramePrefab;
        public NewBuildingsReport report;

        public override void InitContent()
        {
            // The grouped result is keyed by group and maps each group to its buildings.
            var grouped = RecipeUtility.Group(report.newBuildings);
            foreach (var group in grouped.Keys)
            {
                var container = Instantiate(groupContainerPrefab, recipeGroupListContainer.transform, false);
                // Each group needs a matching button in the build tab to supply its default icon.
                container.GetComponentInChildren<Image>().sprite = UIManager.Instance.buildTabContent.GetBuildingGroupButton(group).GetComponent<BuildingGroupButton>().defaultIcon;
                List<Building.Building> recipes = grouped[group];
                foreach (var building in recipes)
                {
                    var itemTypeFrame = Instantiate(itemTypeFramePrefab, container.transform, false);
                    itemTypeFrame.itemIcon.sprite = building.icon;
                }
            }
            // The quantity counts buildings across all groups, not the number of groups.
            SetQuantity(report.newBuildings.Count);
        }
    }
}
