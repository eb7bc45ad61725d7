/*
 * Shows a villager's known skills, highest progress first. With three or fewer skills, each gets
 * an icon. With more than three, the top two get icons and a "see other skills" icon takes the
 * rest.
 */
using Jalmeria.Localization;
using Jalmeria.Village;
using UnityEngine;

namespace Jalmeria.UI.VillagerUI
{
    public class VillagerSkillList : MonoBehaviour
    {
        public SkillIcon skillIconPrefab;
        public VillagerSeeOtherSkillsIcon seeOtherSkillsIconPrefab;
        public void Init(Villager villager)
        {
            Utility.RemoveAllChildren(transform);
            int totalSkills = villager.knownSkills.Length;
            // One enumerator is shared, so the extra-skills icon continues right after the skills
            // shown here.
            System.Collections.Generic.IEnumerator<KnownSkill> orderedSkills = System.Linq.Enumerable.OrderByDescending(villager.knownSkills, skill => skill.progress).GetEnumerator();//order known skills by progress
            // With five skills, two icons are drawn here and the remaining three go into the
            // tooltip; with exactly three skills, all three are drawn here.
            for(int i=0;i < (totalSkills > 3 ? 2:totalSkills); i++)
            {
                orderedSkills.MoveNext();
                KnownSkill knownSkill = orderedSkills.Current;
                SkillIcon newSkillIcon = Instantiate(skillIconPrefab, transform, false);
                newSkillIcon.SetData(knownSkill.skill, knownSkill.progress);
            }
            if(totalSkills > 3)
            {
                VillagerSeeOtherSkillsIcon otherSkillsIcon = Instantiate(seeOtherSkillsIconPrefab, transform, false);
                otherSkillsIcon.Init(orderedSkills);
            }
        }
    }
}
