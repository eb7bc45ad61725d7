/*
 * Lists the village's stored item instances, filtered by the item group of the chosen group
 * button, and shows a warning panel when storage is full. The selected button is made
 * non-interactable and given its selected icon, and choosing another button restores the previous
 * one. A shortcut jumps to the build tab's warehouse group.
 */
using Jalmeria.Item;
using Jalmeria.Localization;
using Jalmeria.Recipe;
using Jalmeria.UI.Store;
using UnityEngine;
using UnityEngine.UI;

namespace Jalmeria.UI.Tab.Content
{
	public class StoreTabContent : TabContent
	{
		public LocalizedUIText itemGroupTitleText;
		public GameObject itemListContainer;
		public StoreGroupButton defaultGroupButton;
		public StoredItemFrame storedItemFramePrefab;
		public GameObject warehousesFullPanel;
		public TabSelector tabSelector;
		public TabItem buildTabItem;
		public Build.BuildingGroupButton warehousesButton;

		private StoreGroupButton selectedGroupButton;

		private void Awake()
		{
			// Seeds the selection so that the first OnEnable builds the default group.
			selectedGroupButton = defaultGroupButton;
		}

		protected override void OnEnable() {
			base.OnEnable();
			UpdateContent();
		}

		public override void UpdateContent()
		{
			warehousesFullPanel.SetActive(Village.Village.Instance.stockManager.IsStorageFull());
			// Reapplying the current button rebuilds the item list from the current stock.
			SetSelectedGroupButton(selectedGroupButton);
		}

		public void SetSelectedGroupButton(StoreGroupButton storeGroupButton)
		{
			// Passing the current button again resets it and then reselects it, which is how
			// UpdateContent refreshes.
			if (selectedGroupButton != null)
			{
				selectedGroupButton.GetComponent<Button>().interactable = true;
				selectedGroupButton.icon.sprite = selectedGroupButton.defaultIcon;
			}

			selectedGroupButton = storeGroupButton;

			// A null button clears the selection and leaves the list as it was.
			if (selectedGroupButton != null)
			{
				selectedGroupButton.GetComponent<Button>().interactable = false;
				selectedGroupButton.icon.sprite = selectedGroupButton.selectedIcon;
				SetSelectedGroup(selectedGroupButton.itemGroup);
			}
		}

		private void SetSelectedGroup(ItemGroup itemGroup) {
			if (itemGroup != null) {
				itemGroupTitleText.Key = LocalizationManager.Instance.GetKey(itemGroup.name, LocalizationManager.TranslationCateg.ItemGroup);
			} else {
				// A null group means all items.
				itemGroupTitleText.Key = "ItemGroupAll";
			}

			// The list is rebuilt from scratch on every call.
			Utility.RemoveAllChildren(itemListContainer);
			var items = RecipeUtility.FilterItems(Village.Village.Instance.GetItemInstances(), itemGroup);
			foreach (var item in items)
			{
				StoredItemFrame storedItemFrame = Instantiate(storedItemFramePrefab, itemListContainer.transform, false);
				storedItemFrame.SetItemInfo(item);
			}
		}

		public void StockpileShortcutClicked()
		{
			// Selecting the tab first opens the build content before its group is set. The cast
			// throws if that tab's content is not a BuildTabContent.
			tabSelector.SelectedTabItem = buildTabItem;
			((BuildTabContent)buildTabItem.content).SetSelectedGroupButton(warehousesButton);
		}
	}
}
