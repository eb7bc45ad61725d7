/*
 * Stores a villager's progress in one skill, read by Utility.GetKnownSkill.
 */
using System;

namespace Jalmeria.Village
{
    [Serializable]
    public class KnownSkill
    {
        public Skill skill;
        public float progress;
    }
}
