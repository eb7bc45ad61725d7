/*
 * Shows a workshop's item-group icon and the product of each recipe it can craft, rebuilding the
 * list on each update.
 */
using Jalmeria.Building;
using Jalmeria.Recipe;
using Jalmeria.UI.Craft;
using UnityEngine;
using UnityEngine.UI;

namespace Jalmeria.UI.Tab.Content
{
	public class WorkshopDetails : BuildingDetails
	{
		public Image itemGroupIcon;
		public GameObject recipeListContainer;
		public ItemTypeFrame itemTypeFramePrefab;

		private Workshop workshop;

		public override void SetSelectedEntity(object entity)
		{
			base.SetSelectedEntity(entity);

			workshop = entity as Workshop;
		}

		public override void UpdateContent()
		{
			base.UpdateContent();

			// The icon is taken from the craft tab's button for the workshop's item group, using
			// that button's default sprite.
			itemGroupIcon.sprite = UIManager.Instance.craftTabContent.GetCraftGroupButton(workshop.itemGroup).GetComponent<CraftGroupButton>().defaultIcon;

			Utility.RemoveAllChildren(recipeListContainer);
			var recipes = RecipeUtility.GetWorkshopRecipes(workshop);
			foreach (var recipe in recipes)
			{
				ItemTypeFrame frame = Instantiate(itemTypeFramePrefab, recipeListContainer.transform, false);
				frame.SetItem(recipe.product.item);
			}
		}
	}
}
