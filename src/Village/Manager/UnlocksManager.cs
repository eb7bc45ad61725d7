using System.Collections.Generic;
using Jalmeria.Building;
using Jalmeria.Recipe;
using UnityEngine;

namespace Jalmeria.Village.Manager
{
    /// <summary>
    /// Knows which buildings and craft recipes of the database the village can use. One is
    /// unlocked when an alive villager meets its skill requirement (Building.unlockSkillReq,
    /// CraftRecipe.skillRequirement), when that requirement names no skill, or when the level
    /// unlocks everything. IsUnlocked answers from the last UpdateLists, so a villager's death
    /// locks nothing until the next one.
    /// </summary>
    public class UnlocksManager : MonoBehaviour
    {
        private List<Building.Building> unlockedBuildings = new List<Building.Building>();
        private List<CraftRecipe> unlockedCraftRecipes = new List<CraftRecipe>();

        public bool IsUnlocked(Building.Building building)
        {
            return unlockedBuildings.Contains(building);
        }

        public bool IsUnlocked(CraftRecipe recipe)
        {
            return unlockedCraftRecipes.Contains(recipe);
        }

        /// <summary>
        /// Recomputes what is unlocked now and adds to the given lists, in database order, what
        /// was locked at the previous call. At start the lists are null: the state is only taken,
        /// so what is unlocked from the start is not reported as new.
        /// </summary>
        public void UpdateLists(List<CraftRecipe> newRecipes, List<Building.Building> newBuildings)
        {
            List<Building.Building> buildings = new List<Building.Building>();
            foreach (BuildingGroup group in Database.Instance.buildingList.groups)
            {
                foreach (Building.Building building in group.buildings)
                {
                    if (!buildings.Contains(building) && IsRequirementMet(building.unlockSkillReq))
                    {
                        buildings.Add(building);
                        if (newBuildings != null && !unlockedBuildings.Contains(building))
                        {
                            newBuildings.Add(building);
                        }
                    }
                }
            }

            List<CraftRecipe> recipes = new List<CraftRecipe>();
            foreach (CraftRecipeList recipeList in Database.Instance.craftRecipeLists)
            {
                foreach (CraftRecipeGroup group in recipeList.groups)
                {
                    foreach (CraftRecipe recipe in group.recipes)
                    {
                        if (!recipes.Contains(recipe) && IsRequirementMet(recipe.skillRequirement))
                        {
                            recipes.Add(recipe);
                            if (newRecipes != null && !unlockedCraftRecipes.Contains(recipe))
                            {
                                newRecipes.Add(recipe);
                            }
                        }
                    }
                }
            }

            unlockedBuildings = buildings;
            unlockedCraftRecipes = recipes;
        }

        /// <summary>
        /// Uses the level of a villager as Utility.IsSkilledEnough does: progress 1.4 meets level 1
        /// but not level 2.
        /// </summary>
        private bool IsRequirementMet(SkillRequirement skillReq)
        {
            if (Level.Instance.unlockAll || skillReq == null || skillReq.skill == null)
            {
                return true;
            }
            foreach (Villager villager in Village.Instance.Villagers)
            {
                if (Utility.IsSkilledEnough(villager, skillReq))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
