/*
 * Hovering a tab button previews that tab's title on the TabSelector found among its parents, and
 * leaving restores the selected tab's title.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Jalmeria.UI.Tab
{
	public class TabItemButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
	{
		private TabSelector tabSelector;
		private TabItem tabItem;

		private void Awake()
		{
			tabSelector = GetComponentInParent<TabSelector>();
			tabItem = GetComponentInParent<TabItem>();
		}

		public void OnPointerEnter(PointerEventData eventData)
		{
			tabSelector.tabTitleText.Key = tabItem.titleKey;
		}
	
		public void OnPointerExit(PointerEventData eventData)
		{
			tabSelector.tabTitleText.Key = tabSelector.selectedTabTitleKey;
		}
	}
}
