/*
 * Shows one villager state as a vertical fill and a tooltip percentage from a fraction where 1
 * fills the full height. The fraction is stored so the tooltip can be rebuilt when the language
 * changes while enabled.
 */
using Jalmeria.Localization;
using UnityEngine;
using UnityEngine.UI;

namespace Jalmeria.UI
{
    public class VillagerStateIndicator : MonoBehaviour
    {
        public float height;
        public Image fillImage;
        public Text toolTipText;
        public string toolTipTextLangKey;
        private float percentage;

        private void OnEnable()
        {
            LocalizationManager.Instance.onLanguageChanged += UpdateToolTipText;
        }

        private void OnDisable()
        {
            LocalizationManager.Instance.onLanguageChanged -= UpdateToolTipText;
        }

        public void SetPercentage(float percentage)
        {
            this.percentage = percentage;
            // The height scales linearly: with height 80 and percentage 0.25 the fill is 20 units
            // tall.
            fillImage.rectTransform.sizeDelta = new Vector2(0, height * percentage);
            UpdateToolTipText();
        }

        private void UpdateToolTipText()
        {
            // The value is rounded to a whole percent, so 0.254 shows 25.
            toolTipText.text = LocalizationManager.Instance.GetTranslation(toolTipTextLangKey).Replace("%value%", Mathf.RoundToInt(percentage * 100).ToString());
        }
    }
}
