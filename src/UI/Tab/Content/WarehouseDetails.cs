/*
 * Shows a warehouse's slot count and one stored-item frame per storage slot, rebuilt on every
 * content update.
 */
using Jalmeria.Building;
using Jalmeria.Map;
using Jalmeria.UI.Store;
using UnityEngine;
using UnityEngine.UI;

namespace Jalmeria.UI.Tab.Content
{
	public class WarehouseDetails : BuildingDetails
	{
		public Text slotCountText;
		public GameObject storedItemListContainer;
		public StoredItemFrame storedItemFramePrefab;
		public ScrollRect storedItemsScrollRect;

		private Warehouse warehouse;

		public override void SetSelectedEntity(object entity)
		{
			base.SetSelectedEntity(entity);

			warehouse = entity as Warehouse;
		}

		public override void UpdateContent()
		{
			base.UpdateContent();

			// Counts slots, not stored quantities.
			slotCountText.text = warehouse.storageSlots.Length.ToString();

			Utility.RemoveAllChildren(storedItemListContainer);

			foreach (var storageSlot in warehouse.storageSlots)
			{
				StoredItemFrame storedItemFrame = Instantiate(storedItemFramePrefab, storedItemListContainer.transform, false);
				storedItemFrame.SetItemInstance(storageSlot.itemOnMap);
			}
			// Runs after the rebuild, because the list length may have changed under the current
			// scroll position.
			Utility.ValidateScrollRectPosition(storedItemsScrollRect);
		}
	}
}
