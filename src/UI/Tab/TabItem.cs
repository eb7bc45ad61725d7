/*
 * A main tab whose Open state swaps its background and icon sprites and shows or hides both its
 * content panel and its bottom roll content.
 */
using ExposeProperty;
using Jalmeria.UI.Tab.Content;
using Jalmeria.Village.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace Jalmeria.UI.Tab
{
	public class TabItem : ExposeProperty.ExposableMonobehaviour
	{
		public Image bgImage;
		public Sprite closedBg;
		public Sprite openBg;
		public Image icon;
		public Sprite defaultIcon;
		public Sprite selectedIcon;
		public string titleKey;
		public TabContent content;
		public GameObject bottomRollContent;
		/// <summary>
		/// Tool that TabSelector activates on the map when this tab is selected.
		/// </summary>
		public AbstractMapInteractionTool mapInteractionTool;

		[SerializeField, HideInInspector]
		private bool open;
		[ExposeProperty]
		public bool Open
		{
			get
			{
				return open;
			}
			set
			{
				open = value;

				bgImage.sprite = open ? openBg : closedBg;
				icon.sprite = open ? selectedIcon : defaultIcon;
				content.gameObject.SetActive(open);
				bottomRollContent.gameObject.SetActive(open);
			}
		}
	}
}
