/*
 * Fills a skill panel from one skill and one float: icon, localized name, stars, level label and
 * fractional progress. SetData sets the skill and then passes the value through SetLevel to each
 * widget. Subclasses can override the material step and the progress bar step.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalmeria.Localization;
using Jalmeria.Item.Tool;
using Jalmeria.Recipe;
using Jalmeria.Village;

namespace Jalmeria.UI
{
    public class SkillDescription : MonoBehaviour
    {
        public Image[] levelStars;
        public Image icon;
        public LocalizedUIText nameText;
        public LocalizedUIText levelText;
        public Slider progressBar;
        protected float progress;

        public virtual void SetData(Skill skill, float level)
        {
            SetSkill(skill);
            SetLevel(level);
        }

        private void SetSkill(Skill skill)
        {
            icon.sprite = skill.icon;

            nameText.GetComponent<LocalizedUIText>().Key = LocalizationManager.Instance.GetKey(skill.name, LocalizationManager.TranslationCateg.Skill);
        }

        private void SetLevel(float progress)
        {
            this.progress = progress;
            icon.material = GetIconMaterial(progress);

            // Star i shows once progress reaches i + 1. At 2.4 the first two stars show and the
            // third does not.
            for (int i = 0; i < levelStars.Length; i++)
            {
                levelStars[i].gameObject.SetActive(progress >= (i + 1));
            }

            levelText.Key = Utility.GetSkillLevelKey(Mathf.FloorToInt(progress));
            UpdateProgressBarValue(progress);
        }

        protected virtual void UpdateProgressBarValue(float progress)
        {
            if (progressBar != null)
                progressBar.value = progress % 1f;
        }

        protected virtual UnityEngine.Material GetIconMaterial(float progress)
        {
            // Only an exact 0 gets the grayed material; any positive value, even 0.1, gets null.
            if (progress == 0) return GameConstants.Instance.grayedSpriteMaterial; // unskilled

            return null;
        }
    }
}
