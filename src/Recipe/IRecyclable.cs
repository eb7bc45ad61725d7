/*
 * Contract for recyclable map things, which supply their skill requirement, time, tool uses, the
 * entity left afterward, their products, a recycled flag and a sound name.
 */
using Jalmeria.Map;
using Jalmeria.Village;
using UnityEngine;

namespace Jalmeria.Recipe
{
    public interface IRecyclable
    {
        SkillRequirement GetRecycleSkillRequirement();
        int GetRecycleTime();
        int GetRecycleRequiredToolUses();
        MapEntity GetEntityAfterRecycling();
        RecyclingProduct[] GetRecycleProducts();

        void SetRecycled(bool recycled);
        bool IsRecycled();

        string GetRecycledSound();
    }
}
