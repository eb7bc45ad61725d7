/*
 * Report payload carrying a list of new craft recipes.
 */
using Jalmeria.Recipe;
using System.Collections.Generic;

namespace Jalmeria.EventReport
{
    public class NewCraftRecipesReport : AbstractReport
    {
        public List<CraftRecipe> newRecipes;
    }
}
