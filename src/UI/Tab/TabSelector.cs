/*
 * Keeps at most one main tab open and switches the title, bottom parchment and map interaction
 * tool with it; keys Tab1 to Tab8 also select tabs.
 */
using ExposeProperty;
using Jalmeria.Localization;
using Jalmeria.UI.MovingParchment;
using Jalmeria.Village;
using UnityEngine;
using UnityEngine.UI;

namespace Jalmeria.UI.Tab
{
	public class TabSelector : ExposeProperty.ExposableMonobehaviour
	{
		public GameObject tabButtons;
		public GameObject tabs;
		public TabItem[] tabItems;
		public BottomMovingParchment bottomMovingParchment;
		public LocalizedUIText tabTitleText;
		public string noTabTitleKey;
		public string selectedTabTitleKey;
		public TabItem selectionTabItem;
		public TopMovingParchment topMovingParchment;

		[SerializeField, HideInInspector]
		private TabItem selectedTabItem;
		[ExposeProperty]
		public TabItem SelectedTabItem
		{
			get
			{
				return selectedTabItem;
			}
			set
			{
				// Selecting the open tab again keeps it selected but closes the bottom parchment.
				if (selectedTabItem == value)
				{
					if (selectedTabItem != null)
					{
						bottomMovingParchment.SetOpen(false);
					}
					return;
				}

				if (selectedTabItem != null)
				{
					selectedTabItem.Open = false;
				}

				selectedTabItem = value;

				if (selectedTabItem != null)
				{
					// The button row is hidden while a tab is open. Clearing the selection does
					// not show it again; Start does that explicitly.
					tabButtons.SetActive(false);
					tabs.SetActive(true);
					tabTitleText.Key = selectedTabTitleKey = selectedTabItem.titleKey;
					selectedTabItem.Open = true;

					bottomMovingParchment.SetOpen(true);

					if (Application.isPlaying)
					{
						Village.Village.Instance.mapInteractionManager.SetSelectedTool(selectedTabItem.mapInteractionTool);
					}
				}
				else
				{
					tabTitleText.Key = selectedTabTitleKey = noTabTitleKey;
					if (Application.isPlaying) {
						Village.Village.Instance.mapInteractionManager.SelectDefaultTool();
					}
					
					bottomMovingParchment.SetOpen(false);
				}
			}
		}

		private void Awake()
		{
		}

		private void Start()
		{
			// Goes through the setter with no previous tab, so it sets the no-tab title, selects
			// the default tool and closes the parchment.
			SelectedTabItem = null;
			tabButtons.SetActive(true);
		}

		private void Update()
		{
			// Hotkeys only work while UI interaction is permitted, the top parchment is closed and
			// no interaction blocker is enabled.
			if(InteractionManager.Instance.UIInteractionPermitted && !topMovingParchment.IsOpen() && InteractionManager.Instance.EnabledInteractionBlockerCount == 0)
			{
				for (int i = 1; i <= 8; i++)
				{
					if (RebindableInput.GetKeyDown("Tab" + i))
					{
						// Key "Tab3" maps to tabItems[2], so tabItems needs at least eight
						// entries.
						TabItem tabItem = tabItems[i - 1];
						// A tab whose button is not interactable is skipped, but the tooltip layer
						// is still cleared.
						if (tabItem.GetComponentInChildren<Button>().interactable) {
							SelectedTabItem = tabItem;
						}

						ToolTipLayer.Instance.ClearLayer();
					}
				}
			}
		}
	}
}
