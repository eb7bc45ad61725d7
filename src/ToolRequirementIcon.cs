/*
 * Shows whether the selected villager's equipped tool matches the category a recipe needs, and how
 * many uses it needs. SetData stores the category and redraws, and UpdateBackground picks one of
 * six sprites from the requirement, the match and the hover state.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalmeria.Recipe;
using Jalmeria.Item.Tool;
using Jalmeria.UI.VillagerUI;

public class ToolRequirementIcon : MonoBehaviour
{
    public Image backgroundImage;
    public Sprite noToolRequiredSprite, noToolRequiredSpriteLight;
    public Text requiredUsesText;

    private ToolCategory requiredToolCategory;

    public void SetData(ToolCategory toolCategory, int requiredUses)
    {
        requiredToolCategory = toolCategory;
        requiredUsesText.text = requiredUses.ToString();
        // The uses count is hidden when no tool is needed, which leaves only the no-tool sprite.
        requiredUsesText.gameObject.SetActive(toolCategory != null);
        UpdateBackground(false);
    }

    private void UpdateBackground(bool hovered)
    {
        if (requiredToolCategory == null)
        {
            backgroundImage.sprite = hovered ? noToolRequiredSpriteLight : noToolRequiredSprite;
            return;
        }

        ToolCategory villagerToolCat = RecipeUtility.GetEquippedToolCategory(VillagerSelector.Instance.SelectedVillager);

        // The KO sprite shows when the villager has no tool or a tool of another category; the OK
        // sprite shows only on an exact match.
        if (villagerToolCat == null || villagerToolCat != requiredToolCategory)
        {
            backgroundImage.sprite = hovered ? requiredToolCategory.iconKOLight : requiredToolCategory.iconKO;
            return;
        }

        backgroundImage.sprite = hovered ? requiredToolCategory.iconOKLight : requiredToolCategory.iconOK;
    }
}
