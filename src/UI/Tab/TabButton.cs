/*
 * Same hover title preview as TabItemButton, but the selector and item are assigned in the
 * Inspector instead of found among the parents.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Jalmeria.UI.Tab
{
	public class TabButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
	{
		public TabSelector tabSelector;
		public TabItem tabItem;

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
