/*
 * Time bar for work paid in several goes: a fixed bar shows hours already spent, and a slider
 * picks how many of the remaining hours to spend now. SpendTime animates the spent bar and the
 * slider. Once both tweens finish, it resets the villager's required time and tells the parent
 * BuildTabContent. Slider changes update the villager preview, the background sprite and the
 * texts.
 */
using DG.Tweening;
using Jalmeria.Localization;
using Jalmeria.UI.Tab.Content;
using Jalmeria.UI.VillagerUI;
using UnityEngine;
using UnityEngine.UI;

namespace Jalmeria.UI.Time
{
	public class ProgressiveRequiredTimeBar : MonoBehaviour
	{
		public Text remainingReqTimeText;
		public Text spentTimeText;
		public Text currentReqTimeText;
		public LayoutElement spentTimeBar;
		public Slider spendTimeSlider;
		public Image timeToSpendBackgroundImage;
		public Sprite timeToSpendBgOKSprite;
		public Sprite timeToSpendBgKOSprite;

		private int totalReqTime;
		private int spentTime;
		private int currentReqTime;

		private void OnEnable() {
			LocalizationManager.Instance.onLanguageChanged += UpdateTexts;
		}

		private void OnDisable() {
			LocalizationManager.Instance.onLanguageChanged -= UpdateTexts;
		}

		public void SetData(int totalReqTime, int spentTime)
		{
			this.totalReqTime = totalReqTime;
			this.spentTime = spentTime;


			spentTimeBar.gameObject.SetActive(spentTime > 0);
			// TimeUnit is the bar's preferred width per hour. A width of 300 and a total of 10
			// give 30 per hour, so 4 spent hours draw 120 wide.
			spentTimeBar.preferredWidth = TimeUnit * spentTime;
			// The slider ranges over the hours not yet spent.
			spendTimeSlider.maxValue = totalReqTime - spentTime;
			spendTimeSlider.value = 0;

			UpdateTexts();
		}

		private float TimeUnit
		{
			get
			{
				return GetComponent<LayoutElement>().preferredWidth / totalReqTime;
			}
		}

		public int CurrentReqTime
		{
			get
			{
				return currentReqTime;
			}
		}

		public void SpendTime(float tweenTime = 1)
		{
			spentTimeBar.gameObject.SetActive(true);

			// Adds the hours chosen on the slider before the bar grows to match.
			spentTime += currentReqTime;
			// Counts the two tweens below, and each OnComplete decrements it.
			runningTweens = 2;

			spentTimeBar.DOPreferredSize(new Vector2(TimeUnit * spentTime, spentTimeBar.preferredHeight), tweenTime).SetEase(Ease.InOutSine).OnComplete(TweenFinished);
			// Fractional values let the slider glide to zero; whole numbers come back when both
			// tweens finish.
			spendTimeSlider.wholeNumbers = false;
			spendTimeSlider.DOValue(0, tweenTime).SetEase(Ease.InOutSine).OnComplete(TweenFinished);
		}

		private int runningTweens;
		private void TweenFinished()
		{
			runningTweens--;
			if (runningTweens == 0)
			{
				spendTimeSlider.wholeNumbers = true;
				VillagerSelector.Instance.SetRequiredTime(0);
				// Needs a BuildTabContent among the parents.
				GetComponentInParent<BuildTabContent>().SpendTimeAnimationFinish();
			}
		}

		public void OnTimeSliderValueChange()
		{
			// Truncates the slider value to whole hours.
			currentReqTime = (int)spendTimeSlider.value;
			// While tweening, the villager preview and background sprite are left alone, and only
			// the texts follow the moving slider.
			if(runningTweens == 0)
			{
				VillagerSelector.Instance.SetRequiredTime(currentReqTime);
				timeToSpendBackgroundImage.sprite = VillagerSelector.Instance.SelectedVillager.actionTime >= currentReqTime ? timeToSpendBgOKSprite : timeToSpendBgKOSprite;
			}
			UpdateTexts();
		}

		private void UpdateTexts()
		{
			// All three texts share one template with %time% replaced: hours spent, hours chosen
			// now, and the total minus hours spent.
			spentTimeText.text = LocalizationManager.Instance.GetTranslation("VillagerTimeBarLongVersion").Replace("%time%", spentTime.ToString());
			currentReqTimeText.text = LocalizationManager.Instance.GetTranslation("VillagerTimeBarLongVersion").Replace("%time%", currentReqTime.ToString());
			remainingReqTimeText.text = LocalizationManager.Instance.GetTranslation("VillagerTimeBarLongVersion").Replace("%time%", (totalReqTime - spentTime).ToString());
		}

		public bool Interactable
		{
			set
			{
				spendTimeSlider.interactable = value;
			}
		}
	}
}
