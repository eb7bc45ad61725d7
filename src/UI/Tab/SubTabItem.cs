/*
 * A sub-tab whose Open state swaps its background sprite and shows or hides its content.
 */
using ExposeProperty;
using UnityEngine;
using UnityEngine.UI;

namespace Jalmeria.UI.Tab
{
	public class SubTabItem : ExposeProperty.ExposableMonobehaviour
	{
		public Image bgImage;
		public Sprite closedBg;
		public Sprite openBg;
		public string titleKey;
		public GameObject content;

		/// <summary>
		/// The state lives in a hidden serialized field; set it through Open so the sprite and
		/// content stay in step.
		/// </summary>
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
				content.gameObject.SetActive(open);
			}
		}
	}
}
