/*
 * Plain pairing of a craft recipe with the group button it belongs to.
 */
using Jalmeria.Recipe;

namespace Jalmeria.UI.Craft
{
    public class CraftableItemInfo
    {
        public CraftGroupButton button;
        public CraftRecipe recipe;
    }
}
