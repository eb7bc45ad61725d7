/*
 * Serializable named group that bundles an array of CraftRecipe entries together.
 */
using UnityEngine;

namespace Jalmeria.Recipe
{
    [System.Serializable]
    public struct CraftRecipeGroup
    {
        public string name;
        public CraftRecipe[] recipes;
    }
}
