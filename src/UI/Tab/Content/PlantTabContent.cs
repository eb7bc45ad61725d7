/*
 * Drives the planting tab. Picking a plant group rebuilds the recipe buttons, and picking a recipe
 * fills the details panel with its name, description, required time, skill and a single material
 * selector. Selection flows down from group button to group, then to recipe button and recipe, and
 * the chosen recipe is kept across group switches when the new group contains it. TryPlant runs
 * CanPlant, then spends the villager's time, plays the recipe sound, hands the selected material
 * to the plant tool and refreshes the whole chain. While the tab is enabled, a language change
 * rewrites the status message.
 */
using System.Collections.Generic;
using DG.Tweening;
using FMODUnity;
using Jalmeria.Item;
using Jalmeria.Item.Tool;
using Jalmeria.Localization;
using Jalmeria.Map;
using Jalmeria.Map.Plant;
using Jalmeria.Map.Renderer;
using Jalmeria.Recipe;
using Jalmeria.UI.Craft;
using Jalmeria.UI.Material;
using Jalmeria.UI.Plant;
using Jalmeria.UI.VillagerUI;
using Jalmeria.Village;
using Jalmeria.Village.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace Jalmeria.UI.Tab.Content
{
    public class PlantTabContent : TabContent
    {
        public Village.Manager.PlantTool plantTool;
        public Color notEnoughMaterialBackgroundColor;

        public GameObject selectedRecipePanel;
        public LocalizedUIText plantGroupTitleText;
        public LocalizedUIText plantNameText;
        public LocalizedUIText plantDescText;
        public Time.RequiredTimeBar requiredTimeBar;
        public RequiredSkillIcon requiredSkillIcon;

        public GameObject recipeListContainer;
        public GameObject requiredElementNameList;
        public GameObject requiredElementMaterialList;
        public PlantGroupButton defaultGroupButton;

        public PlantRecipeButton plantRecipeButtonPrefab;
        public RequiredElementName requiredElementNamePrefab;
        public RequiredMaterialSelector requiredElementMaterialPrefab;

        public Text messageText;
        public SkillRequirement defaultSkillRequirement;

        /// <summary>
        /// Square cell sizes for the recipe grid; SetSelectedGroupButton uses the big one when the
        /// group button asks for big buttons.
        /// </summary>
        public int smallRecipeButtonSize;
        public int bigRecipeButtonSize;
        public GridLayoutGroup recipeButtonsLayout;
        public ScrollRect recipesScrollRect;

        private PlantRecipeList selectedRecipeList;
        /// <summary>
        /// Kept across group changes so that SetSelectedGroup can reselect the same recipe when the
        /// new group lists it.
        /// </summary>
        private PlantRecipe selectedRecipe;
        private PlantGroupButton selectedGroupButton;
        private PlantRecipeButton selectedRecipeButton;

        void Awake()
        {
            // Makes the default group the one UpdateContent restores when the tab is first
            // enabled.
            selectedGroupButton = defaultGroupButton;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Subscribed here and removed in OnDisable, so the status message is only rewritten
            // while the tab is enabled.
            LocalizationManager.Instance.onLanguageChanged += UpdatePlantMessage;
            UpdateContent();
        }

        public override void UpdateContent()
        {
            // Passing the current button back in re-runs the whole selection chain, rebuilding the
            // recipe buttons and details from the current stock and villager.
            SetSelectedGroupButton(selectedGroupButton);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            LocalizationManager.Instance.onLanguageChanged -= UpdatePlantMessage;
            // Removes the plant preview from the map when the tab closes.
            plantTool.RemoveGhostPlant();
        }

        /// <summary>
        /// Linear search over the instantiated recipe buttons, comparing recipes by reference;
        /// returns null when none matches.
        /// </summary>
        private PlantRecipeButton GetRecipeButton(PlantRecipe recipe)
        {
            PlantRecipeButton[] buttons =
                recipeListContainer.GetComponentsInChildren<PlantRecipeButton>();
            foreach (PlantRecipeButton button in buttons)
            {
                if (button.Recipe == recipe)
                    return button;
            }

            return null;
        }


        /// <summary>
        /// Sets the selected plant group
        /// </summary>
        public void SetSelectedGroupButton(PlantGroupButton plantGroupButton)
        {
            // The previous button is first made clickable again with its default icon; when the
            // same button is passed in, the code below immediately undoes this reset.
            if (selectedGroupButton != null)
            {
                selectedGroupButton.GetComponent<Button>().interactable = true;
                selectedGroupButton.icon.sprite = selectedGroupButton.defaultIcon;
            }


            selectedGroupButton = plantGroupButton;

            if (selectedGroupButton != null)
            {
                int size = plantGroupButton.useBigButton ? bigRecipeButtonSize : smallRecipeButtonSize;
                recipeButtonsLayout.cellSize = new Vector2(size,size);
                
                
                // Disabling the chosen button marks it as selected and stops it from being clicked
                // again.
                selectedGroupButton.GetComponent<Button>().interactable = false;
                selectedGroupButton.icon.sprite = selectedGroupButton.selectedIcon;
                
                SetSelectedGroup(selectedGroupButton.plantRecipeList);
            }
        }

        /// <summary>
        /// Replaces the recipe buttons with one per recipe in the list, each showing the grown
        /// plant's preview sprite. The previously selected recipe is reselected when it appears in
        /// the list; otherwise the first button is chosen. An empty list passes null, which hides
        /// the details panel.
        /// </summary>
        private void SetSelectedGroup(PlantRecipeList recipeList)
        {
            plantGroupTitleText.Key = LocalizationManager.Instance.GetKey(recipeList.name,
                LocalizationManager.TranslationCateg.PlantGroup);
            selectedRecipeList = recipeList;


            PlantRecipeButton selectedButton = null;
            PlantRecipeButton firstButton = null;

            Utility.RemoveAllChildren(recipeListContainer);

            foreach (PlantRecipe recipe in recipeList.recipes)
            {
                PlantRecipeButton button =
                    Instantiate(plantRecipeButtonPrefab, recipeListContainer.transform, false);


                button.Recipe = recipe;

                button.icon.sprite = recipe.grownUpPlant.GetComponent<MapEntityRenderer>().GetPreviewSprite();
                

                if (firstButton == null) firstButton = button;
                if (selectedRecipe == recipe)
                {
                    selectedButton = button;
                }
            }

            SetSelectedRecipeButton(selectedButton != null ? selectedButton : firstButton);
                                    // Called once the buttons are rebuilt, since the scroll view's
                                    // content has just changed.
                                    Utility.ValidateScrollRectPosition(recipesScrollRect);

        }

        /// <summary>
        /// Sets the selected plant
        /// </summary>
        public void SetSelectedRecipeButton(PlantRecipeButton recipeButton)
        {
            // Same pattern as the group buttons: the old button becomes clickable again, and the
            // new one is disabled to mark it as selected.
            if (selectedRecipeButton != null)
            {
                selectedRecipeButton.GetComponent<Button>().interactable = true;
            }


            selectedRecipeButton = recipeButton;

            if (selectedRecipeButton != null)
            {
                selectedRecipeButton.GetComponent<Button>().interactable = false;

                SetSelectedRecipe(selectedRecipeButton.Recipe);
            }

            // With a null button every detail element is hidden, as happens for a group without
            // recipes.
            selectedRecipePanel.SetActive(selectedRecipeButton != null);
            plantNameText.gameObject.SetActive(selectedRecipeButton != null);
            plantDescText.gameObject.SetActive(selectedRecipeButton != null);
            requiredTimeBar.gameObject.SetActive(selectedRecipeButton != null);
            requiredSkillIcon.gameObject.SetActive(selectedRecipeButton != null);
        }

        private void SetSelectedRecipe(PlantRecipe recipe)
        {
            // Assigned first because GetRequiredTime reads selectedRecipe.
            selectedRecipe = recipe;

            plantNameText.Key = LocalizationManager.Instance.GetKey(recipe.name,
                LocalizationManager.TranslationCateg.PlantRecipeName);
            plantDescText.Key = LocalizationManager.Instance.GetKey(recipe.name,
                LocalizationManager.TranslationCateg.PlantRecipeDesc);

            requiredTimeBar.SetTime(GetRequiredTime());
            requiredSkillIcon.SetData(defaultSkillRequirement.skill, defaultSkillRequirement.minLevel);
            Utility.RemoveAllChildren(requiredElementNameList);
            Utility.RemoveAllChildren(requiredElementMaterialList);


            // A recipe yields a single material requirement, so exactly one name row and one
            // selector are built.
            MaterialRequirement requirement = selectedRecipe.GetMaterialRequirement();

            RequiredElementName name =
                Instantiate(requiredElementNamePrefab, requiredElementNameList.transform, false);
            name.nameText.Key = RecipeUtility.GetRequiredElementName(requirement);


            List<AvailableItemInfo> availableItems =
                RecipeUtility.FindAvailableItems(Village.Village.Instance.GetItemInstances(), requirement);


            RequiredMaterialSelector selector =
                Instantiate(requiredElementMaterialPrefab, requiredElementMaterialList.transform, false);
            selector.SetData(availableItems, requirement.quantity, true);
            selector.index = 0;

            // The handler only refreshes the message; it is called once here so the message
            // matches the initial selection before the player touches the selector.
            selector.SelectionChangeListeners += OnMaterialSelected;

            OnMaterialSelected(selector);

            // The same time shown in the bar is passed to the villager selector.
            VillagerSelector.Instance.SetRequiredTime(GetRequiredTime());
            UpdatePlantMessage();
        }

        private void OnMaterialSelected(RequiredMaterialSelector selector)
        {
            UpdatePlantMessage();
        }

        private int GetRequiredTime()
        {
            // Base recipe time adjusted by the villager's progress in the default skill, with an
            // additional factor of 1.
            return Utility.GetRequiredTime(selectedRecipe.requiredTime,
                Utility.GetProgress(VillagerSelector.Instance.SelectedVillager,
                    defaultSkillRequirement.skill), 1);
        }
        

        /// <summary>
        /// Updates the plant message
        /// </summary>
        private void UpdatePlantMessage()
        {
            // Runs the checks only to write the message text, with no flicker and no target cell;
            // the result is ignored.
            CanPlant(false, null);
        }

        /// <summary>
        /// Returns whether or not we have the required things to plant the selected recipe
        /// </summary>
        public bool CanPlant(bool flicker = false, MapCell cell = null)
        {
            // Checks run in a fixed order: skill, material quantity, villager time, then cell
            // fertility. The first failing check sets the message. Later failures leave the
            // message alone but still flicker their own widgets when flicker is true, so one call
            // can highlight several problems.
            string message = null;

            if (!Utility.IsSkilledEnough(VillagerSelector.Instance.SelectedVillager,
                defaultSkillRequirement))
            {
                message = LocalizationManager.Instance.GetTranslation("NotSkilledEnoughMessage");
                if (flicker)
                    UIManager.Instance.StartImageFlickering(requiredSkillIcon.starsBg,0.25f);
            }

            RequiredMaterialSelector
                selector = requiredElementMaterialList.GetComponentInChildren<RequiredMaterialSelector>();

            // The selector's current frame decides the check. The name shown is the chosen item's
            // when the requirement references a specific item, and the material category's
            // otherwise.
            if (!selector.GetSelectedFrame().IsQuantitySufficient())
            {
                MaterialRequirement requirement = selectedRecipe.GetMaterialRequirement();

                string itemName = requirement.referenceItem
                    ? LocalizationManager.Instance.GetTranslation(selector.GetSelectedFrame().GetItemInfo().item.name,
                        LocalizationManager.TranslationCateg.Item)
                    : LocalizationManager.Instance.GetTranslation(requirement.category.name,
                        LocalizationManager.TranslationCateg.MatCateg);

                if (message == null)
                    message = LocalizationManager.Instance.GetTranslation("NotEnoughMaterialMessage")
                        .Replace("%itemName%", itemName);

                if (flicker)
                {
                    // Four yoyo loops of 0.25 seconds go to the warning colour and back twice, one
                    // second in total, ending on the original colour.
                    selector.GetComponent<Image>().DOColor(notEnoughMaterialBackgroundColor, 0.25f).SetLoops(4,
                        LoopType.Yoyo);
                    requiredElementNameList.GetComponentInChildren<RequiredElementName>()
                        .backgroundImage.DOColor(notEnoughMaterialBackgroundColor, 0.25f).SetLoops(4,
                            LoopType.Yoyo);
                }
            }


            if (VillagerSelector.Instance.SelectedVillager.actionTime < GetRequiredTime())
            {
                if (message == null)
                    message = LocalizationManager.Instance.GetTranslation("NotEnoughTimeMessage");

                if (flicker)
                {
                    UIManager.Instance.StartImageFlickering(
                        requiredTimeBar.image,0.25f);
                    UIManager.Instance.StartImageFlickering(
                        VillagerSelector.Instance.selectedVillagerPanel.villagerTimeBar.requiredTimeBarImage,0.25f);
                }
            }

            // Fertility is only checked when a cell is given and every other check passed, and it
            // is the only check with no flicker.
            if (cell != null && message==null && !PlantUtil.CanManuallyPlantOnCell(cell))
            {
                message = LocalizationManager.Instance.GetTranslation("NotEnoughFertilityWarning");
            }
            
            if (message == null)
            {
                messageText.text = LocalizationManager.Instance.GetTranslation("CanPlantMessage");
                // The message reports success, and the return value then depends on the plant
                // tool's position check.
                return plantTool.IsPositionValid();
            }

            
            messageText.text = message;
            if (flicker)
            {
                messageText.DOColor(Color.red, 0.25f).SetLoops(4, LoopType.Yoyo);
                // The one-second delay matches the length of the colour tweens.
                Invoke(nameof(StopImageFlickering),1);
            }

            return false;
        }
        
        
        private void StopImageFlickering(){
            // Ends the flickering started through UIManager.StartImageFlickering.
            UIManager.Instance.StopBrightFlicker();
        }



        /// <summary>
        /// Returns the MapEntity (plant) of the selected plant (the young plant not the grown up plant)
        /// </summary>
        public MapEntity GetSelectedPlantEntityToGrow()
        {
            // Reads from selectedRecipe, so a recipe must have been selected first.
            return selectedRecipe.youngPlant.GetComponent<MapEntity>();
        }

        /// <summary>
        /// Tries to plant something
        /// </summary>
        public void TryPlant(MapCell cell, bool flicker=false)
        {

            // Passing the cell lets CanPlant also check its fertility.
            if (CanPlant(flicker, cell))
            {
                VillagerSelector.Instance.SpendTime(GetRequiredTime(), defaultSkillRequirement);
                RuntimeManager.PlayOneShot(selectedRecipe.plantSound);
                // The quantity array has one entry, matching the single selector built by
                // SetSelectedRecipe.
                plantTool.PlacePlantOnMap(Utility.GetConsumeItemInfo(requiredElementMaterialList, new int[] { 1 }));
                SetSelectedGroupButton(selectedGroupButton); //To refresh the precedent material
            }
        }
    }
}
