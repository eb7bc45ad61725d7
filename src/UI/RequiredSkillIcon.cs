/*
 * Skill icon used for a recipe's requirement. It colours the stars background by whether the
 * selected villager meets the level, and its tooltip shows the required level without a progress
 * bar.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalmeria.Localization;
using Jalmeria.Village;
using Jalmeria.UI.VillagerUI;

namespace Jalmeria.UI
{
    public class RequiredSkillIcon : SkillIcon
    {
        public Image starsBg;
        public Sprite validBgSprite;
        public Sprite invalidBgSprite;
        public override void SetData(Skill skill, float level)
        {
            base.SetData(skill, level);
            // The level is floored before the check, so 2.9 asks for level 2.
            starsBg.sprite = Utility.IsSkilledEnough(VillagerSelector.Instance.SelectedVillager, skill, Mathf.FloorToInt(level)) ? validBgSprite : invalidBgSprite;
        }
  
        protected override void UpdateToolTipTexts()
        {
            toolTipLevelText.text = LocalizationManager.Instance.GetTranslation("RequiredSkillToolTipLevel")
                .Replace("%level%", LocalizationManager.Instance.GetTranslation(Utility.GetSkillLevelKey(Mathf.FloorToInt(progress))));

        }

        protected override UnityEngine.Material GetIconMaterial(float progress)
        {
            return null;
        }

        protected override void UpdateToolTipProgressBarValue(float progress)
        {
            //Do nothing
        }
    }
}
