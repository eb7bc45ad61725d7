/*
 * Hovering a sub-tab button previews that sub-tab's title on the selector, and leaving restores
 * the selected sub-tab's title.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Jalmeria.UI.Tab
{
	public class SubTabItemButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
	{
		private SubTabSelector tabSelector;
		private SubTabItem tabItem;

		private void Awake()
		{
			// Both are looked up among the parents once, so the button must sit under a SubTabItem
			// within a SubTabSelector.
			tabSelector = GetComponentInParent<SubTabSelector>();
			tabItem = GetComponentInParent<SubTabItem>();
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
