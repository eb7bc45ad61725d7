/*
 * Shows a storm report's type, strength and damaged-building count as translated sentences with
 * placeholders filled in, and rebuilds them when the language changes while enabled.
 */
using Jalmeria.EventReport;
using Jalmeria.Localization;
using UnityEngine;
using UnityEngine.UI;

namespace Jalmeria.UI.Alert
{
    public class StormAlert : AbstractAlert
    {
        public Text typeText;
        public Text strengthText;
        public Text damagedBuildingCountText;
        public StormReport report;

        private void OnEnable()
        {
            LocalizationManager.Instance.onLanguageChanged += InitContent;
        }

        private void OnDisable()
        {
            LocalizationManager.Instance.onLanguageChanged -= InitContent;
        }

        public override void InitContent()
        {
            // The storm type is stored as a language key and is translated before being inserted.
            typeText.text = LocalizationManager.Instance.GetTranslation("StormAlertTypeInfo").Replace("%type%",
                LocalizationManager.Instance.GetTranslation(report.stormTypeLangKey));
            strengthText.text = LocalizationManager.Instance.GetTranslation("StormAlertStrengthInfo")
                .Replace("%strength%", report.strength.ToString());
            damagedBuildingCountText.text = LocalizationManager.Instance.GetTranslation("StormAlertDamagedBuildingCount")
                .Replace("%count%", report.damagedBuildingCount.ToString());
            // No quantity badge for this alert.
            SetQuantity(-1);
        }
    }
}
