/*
 * Fills a tooltip with one skill icon for each skill still left in the given enumerator, clearing
 * earlier icons first. It continues from the enumerator's current position, so skills the caller
 * has already consumed are not shown again.
 */
using Jalmeria.Village;
using System.Collections.Generic;
using UnityEngine;

namespace Jalmeria.UI.VillagerUI
{
    public class VillagerSeeOtherSkillsIcon : MonoBehaviour
    {
        public SkillIcon skillIconPrefab;
        public GameObject tooltip;

        public void Init(IEnumerator<KnownSkill> orderedSkills)
        {
            Utility.RemoveAllChildren(tooltip);
            while (orderedSkills.MoveNext())
            {
                KnownSkill skill = orderedSkills.Current;
                SkillIcon newSkillIcon = Instantiate(skillIconPrefab, tooltip.transform, false);
                newSkillIcon.SetData(skill.skill, skill.progress);
            }
        }
    }
}
