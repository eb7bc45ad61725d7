/*
 * Shows one villager's skill-up: portrait, localized names, a skill icon at the new level and a
 * "reached level" sentence. While enabled, the alert rebuilds its content whenever the language
 * changes.
 */
using Jalmeria.EventReport;
using Jalmeria.Localization;
using UnityEngine;
using UnityEngine.UI;

namespace Jalmeria.UI.Alert
{
    public class SkillUpAlert : AbstractAlert
    {
        public Image villagerPortrait;
        public LocalizedUIText villagerNameText;
        public SkillIcon skillIcon;
        public LocalizedUIText skillNameText;
        public Text reachedLevelText;
        public SkillUpReport report;

        /// <summary>
        /// The subscription is removed in OnDisable, so only enabled alerts refresh.
        /// </summary>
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
            villagerPortrait.sprite = report.villager.portrait;
            villagerNameText.Key = LocalizationManager.Instance.GetKey(report.villager.name, LocalizationManager.TranslationCateg.Villager);
            skillIcon.SetData(report.skill, report.reachedLevel);
            skillNameText.Key = LocalizationManager.Instance.GetKey(report.skill.name, LocalizationManager.TranslationCateg.Skill);
            // Builds a translated string directly, with %level% replaced by the translated level
            // name, so this text only updates when InitContent runs again.
            reachedLevelText.text = LocalizationManager.Instance.GetTranslation("ReachedLevel").Replace("%level%", LocalizationManager.Instance.GetTranslation(Utility.GetSkillLevelKey(report.reachedLevel)));
            // No quantity badge for this alert.
            SetQuantity(-1);
        }
    }
}
