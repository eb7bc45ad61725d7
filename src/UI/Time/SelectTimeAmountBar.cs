/*
 * Lets the player pick how much action time to spend, using a slider. On each slider change the
 * value is truncated to an int and passed to the villager selector. The background then switches
 * between OK and KO by the selected villager's available time, the label is rewritten, and the
 * listener is notified last. The label is also rewritten on a language change while the bar is
 * enabled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jalmeria.UI.Time
{
    public class SelectTimeAmountBar : MonoBehaviour
    {
        public Text currentReqTimeText;
        public Slider spendTimeSlider;
        public Image timeToSpendBackgroundImage;
        public Sprite timeToSpendBgOKSprite;
        public Sprite timeToSpendBgKOSprite;
        public TimeSliderValueChangeListener timeSliderValueChangeListeners;

        private int currentReqTime;
        public int CurrentReqTime => currentReqTime;
        public bool Interactable { set { spendTimeSlider.interactable = value; } }

        // init
        private void Start()
        {
            spendTimeSlider.value = 1;
        }

        // manage events
        private void OnEnable()
        {
            Localization.LocalizationManager.Instance.onLanguageChanged += UpdateTexts;
        }
        private void OnDisable()
        {
            Localization.LocalizationManager.Instance.onLanguageChanged -= UpdateTexts;
        }

        public void UpdateValidity()
        {
            UI.VillagerUI.VillagerSelector.Instance.SetRequiredTime(currentReqTime);
            // The background is OK when actionTime is at least the requirement: 4 available with 4
            // required is OK, and with 5 required it is KO.
            timeToSpendBackgroundImage.sprite = UI.VillagerUI.VillagerSelector.Instance.SelectedVillager.actionTime >= currentReqTime
                ? timeToSpendBgOKSprite : timeToSpendBgKOSprite;
        }

        // call this method when the slider value is changed
        public void OnTimeSliderValueChange()
        {
            // The cast drops any fraction, so 3.7 becomes 3.
            currentReqTime = (int)spendTimeSlider.value;

            UpdateValidity();
            UpdateTexts();

            // Listeners run last, so they read the already updated CurrentReqTime.
            if (timeSliderValueChangeListeners != null)
                timeSliderValueChangeListeners();
        }

        private void UpdateTexts()
        {
            currentReqTimeText.text = Localization.LocalizationManager.Instance.GetTranslation("VillagerTimeBarLongVersion")
                .Replace("%time%", currentReqTime.ToString());
        }

        public delegate void TimeSliderValueChangeListener();
    }
}
