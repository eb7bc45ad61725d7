/*
 * Shows the detail panel that matches the selected map entity's type, hides the previous one, and
 * forwards content refreshes to it.
 */
using System;
using System.Reflection;
using UnityEngine;

namespace Jalmeria.UI.Tab.Content
{
	public class SelectionTabContent : TabContent
	{
		public EntityDetails harvestableDetails;
		public EntityDetails villagerOnMapDetails;
		public EntityDetails dwellingDetails;
		public EntityDetails warehouseDetails;
		public EntityDetails workshopDetails;
		public FishingBuildingDetails fishingBuildingDetails;
		public FarmingBuildingDetails farmingBuildingDetails;

		private EntityDetails selectedDetails;

		public override void UpdateContent()
		{
			// Requires a prior SetSelectedEntity, because selectedDetails is null before that.
			selectedDetails.UpdateContent();
		}

		public void SetSelectedEntity(object entity, Type entityType)
		{
			if (selectedDetails != null)
			{
				selectedDetails.gameObject.SetActive(false);
			}

			// The field name is the type name with a lowercased first letter plus "Details":
			// FishingBuilding maps to fishingBuildingDetails, and VillagerOnMap maps to
			// villagerOnMapDetails. A type without a matching public field makes GetField return
			// null, and this line then throws.
			selectedDetails = typeof(SelectionTabContent).GetField(entityType.Name[0].ToString().ToLower() + entityType.Name.Substring(1) + "Details").GetValue(this) as EntityDetails;

			// The panel is filled before it is activated.
			selectedDetails.SetSelectedEntity(entity);
			selectedDetails.UpdateContent();
			selectedDetails.gameObject.SetActive(true);
		}
	}
}
