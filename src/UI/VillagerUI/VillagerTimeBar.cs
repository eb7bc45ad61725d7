/*
 * Draws a villager's time for the turn as a horizontal bar: a gray bar for the time produced this
 * turn, a bar for the action time the villager holds, and a required-time bar placed at the end of
 * the time left over. The required-time bar's sprite shows whether the villager has enough time.
 * Widths are in time units, scaled so the maximum action time per turn fills the LayoutElement's
 * preferred width. SetVillager and SetRequiredTime each store their value and redraw everything,
 * and the tooltip texts are rebuilt when the language changes.
 */
using Jalmeria.Localization;
using Jalmeria.Recipe;
using UnityEngine;
using UnityEngine.UI;

namespace Jalmeria.UI.VillagerUI
{
    public class VillagerTimeBar : MonoBehaviour
    {
        public Image grayBarImage;
        public Image remainingTimeBarImage;
        public Image requiredTimeBarImage;
        public Sprite requiredTimeBarOKSprite;
        public Sprite requiredTimeBarKOSprite;
        public Text remainingTimeBarText;
        public Text requiredTimeBarText;
        /// <summary>
        /// Persists across villager changes; a value of 0 hides the required-time bar.
        /// </summary>
        private int requiredTime;
        private Village.Villager villager;

        //tooltip
        public Text turnProducedTimeTooltipText;
        public Text availableTimeTooltipText;
        public Text requiredTimeTooltipText;

        public void SetVillager(Village.Villager villager)
        {
            this.villager = villager;
            UpdateTimeBar();
        }

        private void UpdateTimeBar()
        {
            // For example, a preferred width of 300 with a maximum of 10 gives 30 units of width
            // per time unit.
            float timeUnitWidth = GetComponent<LayoutElement>().preferredWidth / GameConstants.Instance.villagerMaxActionTimePerTurn;
            // Clamped at 0, so asking for more time than the villager has leaves no remaining
            // time.
            int remainingActionTime = Mathf.Max(0, villager.actionTime - requiredTime);

            grayBarImage.rectTransform.sizeDelta = new Vector2(timeUnitWidth * villager.turnProducedTime, grayBarImage.rectTransform.sizeDelta.y);
            remainingTimeBarImage.rectTransform.sizeDelta = new Vector2(timeUnitWidth * villager.actionTime, remainingTimeBarImage.rectTransform.sizeDelta.y);
            // The long label is used only when more than one time unit remains.
            remainingTimeBarText.text = LocalizationManager.Instance.GetTranslation(remainingActionTime > 1 ? "VillagerTimeBarLongVersion":"VillagerTimeBarShortVersion").Replace("%time%", remainingActionTime.ToString());
            remainingTimeBarText.rectTransform.sizeDelta = new Vector2((timeUnitWidth * remainingActionTime)+(requiredTime>0? 0 : 0), remainingTimeBarText.rectTransform.sizeDelta.y);
            remainingTimeBarText.gameObject.SetActive(remainingActionTime > 0);
            requiredTimeBarImage.gameObject.SetActive(requiredTime > 0);
            requiredTimeBarImage.rectTransform.sizeDelta = new Vector2(timeUnitWidth * Mathf.Min(GameConstants.Instance.villagerMaxActionTimePerTurn, requiredTime)+(requiredTime == villager.actionTime?0:10), requiredTimeBarImage.rectTransform.sizeDelta.y);
            requiredTimeBarImage.rectTransform.anchoredPosition = new Vector2(timeUnitWidth * remainingActionTime - (requiredTime == villager.actionTime ? 0 : 10), requiredTimeBarImage.rectTransform.anchoredPosition.y);
            requiredTimeBarText.text = LocalizationManager.Instance.GetTranslation(requiredTime > 1 ? "VillagerTimeBarLongVersion":"VillagerTimeBarShortVersion").Replace("%time%", requiredTime.ToString());
            // The OK sprite is used whenever required time fits in the villager's action time.
            requiredTimeBarImage.sprite = requiredTime <= villager.actionTime ? requiredTimeBarOKSprite : requiredTimeBarKOSprite;

            UpdateToolTipText();
        }

        public void SetRequiredTime(int requiredTime)
        {
            this.requiredTime = requiredTime;
            UpdateTimeBar();
        }

        private void OnEnable()
        {
            LocalizationManager.Instance.onLanguageChanged += UpdateToolTipText;
        }

        private void OnDisable()
        {
            LocalizationManager.Instance.onLanguageChanged -= UpdateToolTipText;
        }

        private void UpdateToolTipText()
        {
            // Guards against a language change arriving before any villager has been set.
            if (turnProducedTimeTooltipText != null && villager!=null)
            {
                int remainingActionTime = Mathf.Max(0, villager.actionTime - requiredTime);
                turnProducedTimeTooltipText.text = LocalizationManager.Instance.GetTranslation("TurnProducedTime").Replace("%value%", villager.turnProducedTime.ToString());
                availableTimeTooltipText.text = LocalizationManager.Instance.GetTranslation("RemainingActionTime").Replace("%value%", remainingActionTime.ToString());
                requiredTimeTooltipText.text = LocalizationManager.Instance.GetTranslation("RequiredActionTime").Replace("%value%", requiredTime.ToString());
            }
        }
    }
}
