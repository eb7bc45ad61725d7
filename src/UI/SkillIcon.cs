/*
 * Shows one skill as an icon with level stars and an optional tooltip, driven by one fractional
 * progress value: its integer part is the level and its fractional part is the progress toward the
 * next level. SetData first picks the sprite and which tooltip objects are visible, then stores
 * the progress and refreshes the stars, material, texts and progress bar from it. While the
 * component is enabled, the tooltip texts are rebuilt from the stored progress whenever the
 * language changes. Subclasses can override how the material, progress bar and texts are derived.
 */
using Jalmeria.Localization;
using Jalmeria.Recipe;
using Jalmeria.Village;
using UnityEngine;
using UnityEngine.UI;

namespace Jalmeria.UI
{
    public class SkillIcon : MonoBehaviour
    {
        public Image[] levelStars;
        public Image icon;
        public Text toolTipNameText;
        public Text toolTipLevelText;
        public Text toolTipProgressText;
        public Slider toolTipProgressBar;
        public Sprite noSkillIcon;
        public GameObject[] skillNullTooltipObjects; // these objects will only be visible when skill instance is null
        public GameObject[] skillNotNullTooltipObjects; // these objects will only be visible when skill instance is not null

        /// <summary>
        /// Kept so the language-change callback can rebuild texts without new input; for example,
        /// 2.35 means level 2 with 35 percent toward level 3.
        /// </summary>
        protected float progress;

        private void OnEnable()
        {
            LocalizationManager.Instance.onLanguageChanged += UpdateToolTipTexts;
        }

        private void OnDisable()
        {
            LocalizationManager.Instance.onLanguageChanged -= UpdateToolTipTexts;
        }

        public virtual void SetData(Skill skill, float level)
        {
            SetSkill(skill);
            SetLevel(level);
        }

        /// <summary>
        /// A null skill shows noSkillIcon and the null-only tooltip objects; the name key is only
        /// written when a skill and a name text are both present.
        /// </summary>
        private void SetSkill(Skill skill)
        {
            // set null or non default tooltip
            foreach (GameObject nullObject in skillNullTooltipObjects)
                nullObject.SetActive(skill == null);
            foreach (GameObject notNullObject in skillNotNullTooltipObjects)
                notNullObject.SetActive(skill != null);

            icon.sprite = skill == null ? noSkillIcon : skill.icon;
            if (skill != null && toolTipNameText != null)
                toolTipNameText.GetComponent<Localization.LocalizedUIText>().Key = LocalizationManager.Instance.GetKey(skill.name,LocalizationManager.TranslationCateg.Skill);//translation is set by Localization.LocalizedUIText
        }

        private void SetLevel(float progress)
        {
            this.progress = progress;
            icon.material = GetIconMaterial(progress);
            // Star i is shown once progress reaches i + 1, so progress 2.35 with five stars shows
            // the first two.
            for (int i = 0; i < levelStars.Length; i++)
            {
                levelStars[i].gameObject.SetActive(progress >= (i + 1));
            }
            UpdateToolTipTexts();
            UpdateToolTipProgressBarValue(progress);
        }

        protected virtual void UpdateToolTipProgressBarValue(float progress)
        {
            if (toolTipProgressBar != null)
            {
                // The bar shows only the fractional part, so 2.35 fills it to 0.35.
                toolTipProgressBar.value = (progress % 1);
                toolTipProgressBar.gameObject.SetActive(progress< GameConstants.Instance.maxLevel);//do not display progress bar when level is maxed out
            }
        }

        protected virtual UnityEngine.Material GetIconMaterial(float progress)
        {
            // Zero progress grays the icon; any other value returns null, which leaves the Image
            // on its default UI material.
            return progress == 0 ? GameConstants.Instance.grayedSpriteMaterial : null;
        }

        protected virtual void UpdateToolTipTexts()
        {
            // The level word comes from the floored progress, so 2.99 still reads as level 2.
            if (toolTipLevelText != null)
                toolTipLevelText.text = LocalizationManager.Instance.GetTranslation("SkillToolTipLevel").Replace("%level%", LocalizationManager.Instance.GetTranslation(Utility.GetSkillLevelKey(Mathf.FloorToInt(progress))));
            if (toolTipProgressText != null)
            {
                toolTipProgressText.gameObject.SetActive(progress < GameConstants.Instance.maxLevel);//do not display progress when level is maxed out
                // The percentage rounds the fractional part, so 2.356 shows 36.
                toolTipProgressText.text = LocalizationManager.Instance.GetTranslation("SkillToolTipProgress").Replace("%value%", Mathf.RoundToInt((progress % 1) * 100).ToString());
            }
        }
    }
}
