/*
 * Report of one villager's skill and the level reached.
 */
using Jalmeria.Village;

namespace Jalmeria.EventReport
{
    public class SkillUpReport : AbstractReport
    {
        public Villager villager;
        public Skill skill;
        public int reachedLevel;
    }
}
