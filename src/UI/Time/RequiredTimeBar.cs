/*
 * Shows a required time in localized text with an OK or KO sprite.
 */
using Jalmeria.Localization;
using Jalmeria.UI.VillagerUI;
using UnityEngine;
using UnityEngine.UI;

namespace Jalmeria.UI.Time
{
	public class RequiredTimeBar : MonoBehaviour
	{
		public Text timeText;
		public Image image;
		public Sprite okSprite;
		public Sprite koSprite;

		/// <summary>
		/// Decides OK by comparing the time with the selected villager's available action time.
		/// </summary>
		public void SetTime(int time)
		{
			timeText.text = LocalizationManager.Instance.GetTranslation("RequiredTimeBarText").Replace("%time%", time.ToString());
			image.sprite = VillagerSelector.Instance.SelectedVillager.actionTime >= time ? okSprite : koSprite;
		}

		/// <summary>
		/// Lets the caller decide OK instead.
		/// </summary>
		public void SetTime(int time, bool ok)
		{
			timeText.text = LocalizationManager.Instance.GetTranslation("RequiredTimeBarText").Replace("%time%", time.ToString());
			image.sprite = ok ? okSprite : koSprite;
		}
	}
}
