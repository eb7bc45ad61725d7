/*
 * Keeps one sub-tab open at a time, updating the shared title and notifying listeners of each
 * change.
 */
using ExposeProperty;
using Jalmeria.Localization;
using Jalmeria.Village;
using UnityEngine;

namespace Jalmeria.UI.Tab
{
	public class SubTabSelector : ExposeProperty.ExposableMonobehaviour
	{
		public GameObject tabs;
		public LocalizedUIText tabTitleText;
		public string noTabTitleKey;
		public string selectedTabTitleKey;
		public OnTabItemSelected tabItemSelectionListeners;

		[SerializeField, HideInInspector]
		private SubTabItem selectedTabItem;
		[ExposeProperty]
		public SubTabItem SelectedTabItem
		{
			get
			{
				return selectedTabItem;
			}
			set
			{
				// Reassigning the current item does nothing and notifies nobody.
				if (selectedTabItem == value) return;

				if (selectedTabItem != null)
				{
					selectedTabItem.Open = false;
				}

				selectedTabItem = value;

				if (selectedTabItem != null)
				{
					// selectedTabTitleKey is the title that hover buttons restore on pointer exit.
					tabTitleText.Key = selectedTabTitleKey = selectedTabItem.titleKey;
					selectedTabItem.Open = true;
				}
				else
				{
					tabTitleText.Key = selectedTabTitleKey = noTabTitleKey;
					// The map tool only changes in Play mode.
					if (Application.isPlaying) {
						Village.Village.Instance.mapInteractionManager.SelectDefaultTool();
					}
				}

				if (tabItemSelectionListeners != null)
				{
					// Listeners receive the new item, which may be null.
					tabItemSelectionListeners(selectedTabItem);
				}
			}
		}
		public int SelectedTabItemIndex {
			set {
				// The index follows GetComponentsInChildren order, and an index out of range
				// throws.
				SelectedTabItem = GetComponentsInChildren<SubTabItem>()[value];
			}
		}

		private void Awake()
		{
		}

		private void Start()
		{
			// Opens the first sub-tab found, or none if there are no sub-tabs.
			SelectedTabItem = GetComponentInChildren<SubTabItem>();
		}

		public delegate void OnTabItemSelected(SubTabItem selectedItem);
	}
}
