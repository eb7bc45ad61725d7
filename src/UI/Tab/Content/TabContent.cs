/*
 * Base for tab panels; when a panel is disabled it hides its tooltips, resets scroll-view hover
 * state and sets the villager's required time back to zero.
 */
using Jalmeria.UI.VillagerUI;
using UnityEngine;

namespace Jalmeria.UI.Tab.Content
{
	public abstract class TabContent : MonoBehaviour
	{
		public abstract void UpdateContent();

		protected virtual void OnEnable()
		{
		}

		protected virtual void OnDisable()
		{
			Utility.HideToolTips(gameObject);
			JalmeriaScrollView.SetMouseExitScrollView();

			VillagerSelector.Instance.SetRequiredTime(0);
		}
	}
}
