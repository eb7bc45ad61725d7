/*
 * Drives the crafting tab: it lists the unlocked recipes of the chosen item group, shows what the
 * selected recipe needs, lets the player pick materials, and runs the craft. Picking a group
 * rebuilds the recipe buttons and reselects a recipe, and SetSelectedRecipe then fills the detail
 * panel with one name row and one material selector per requirement, in matching order. Each
 * selector change re-runs the requirement checks through OnMaterialSelected. Craft checks those
 * requirements, locks input, consumes materials and creates the product. When the button animation
 * ends, DoCraft spends the villager's time, rebuilds the list and unlocks input. selectedRecipe
 * and selectedGroupButton survive disable and enable, so reopening the tab restores the last
 * selection.
 */
using DG.Tweening;
using FMODUnity;
using Jalmeria.Item;
using Jalmeria.Item.Tool;
using Jalmeria.Localization;
using Jalmeria.Recipe;
using Jalmeria.UI.Build;
using Jalmeria.UI.Craft;
using Jalmeria.UI.Material;
using Jalmeria.UI.Time;
using Jalmeria.UI.VillagerUI;
using Jalmeria.Village;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Jalmeria.UI.Tab.Content
{
    public class CraftTabContent : TabContent
    {
        /// <summary>
        /// Attribute name handed to RecipeUtility.GetBarAmount when filling each tool strength row
        /// from the chosen material.
        /// </summary>
        public string structureAttributeName;
        /// <summary>
        /// Colour that the material selector and name row backgrounds tween to when a craft is
        /// refused for lack of that material.
        /// </summary>
        public Color notEnoughMaterialBackgroundColor;
        public Button craftButton;
        public GameObject selectedRecipePanel;

        public CraftGroupButton[] craftGroupButtons;

        public LocalizedUIText itemGroupTitleText;
        
        public Text recipeNameText;
        public LocalizedUIText recipeDescText;
        public RequiredTimeBar requiredTimeBar;
        public RequiredSkillIcon requiredSkillIcon;
        public StorageRequirementIcon storageRequirementIcon;
        public WorkshopRequirementIcon workshopRequirementIcon;
        
        public GameObject recipeListContainer;
        public GameObject requiredElementNameList;
        public GameObject requiredElementMaterialList;
        
        /// <summary>
        /// Group shown the first time the tab opens, because Awake copies it into
        /// selectedGroupButton before OnEnable calls UpdateContent.
        /// </summary>
        public CraftGroupButton defaultGroupButton;

        public ProgressBarAnim craftButtonAnim;
        
        public CraftRecipeButton craftRecipeButtonPrefab;
        public RequiredElementName requiredElementNamePrefab;
        public ToolRequiredElementBar toolRequiredElementBarPrefab;
        public RequiredMaterialSelector requiredElementMaterialPrefab;

        public Text messageText;
        public GameObject toolStrengthBarContainer;
        public BuildingStarBar toolStrengthBar;

        /// <summary>
        /// Duration of the punch-scale played on the recipe button's quantity badge after a craft.
        /// </summary>
        public float producedQuantityTweenDuration;

        public ScrollRect materialsScrollRect;

        private CraftRecipeList selectedRecipeList;

        /// <summary>
        /// Kept across list rebuilds so SetSelectedGroup can find and reselect the same recipe
        /// after a craft or when the tab reopens.
        /// </summary>
        private CraftRecipe selectedRecipe;
        private CraftGroupButton selectedGroupButton;
        private CraftRecipeButton selectedRecipeButton;
        /// <summary>
        /// Set by DoCraft and cleared by the next SetSelectedRecipeButton that has a button, so the
        /// punch animation plays once per craft.
        /// </summary>
        private bool animateProducedQuantity;

        private void Awake()
        {
            selectedGroupButton = defaultGroupButton;

            // The end of the craft button animation is what completes a craft, so this hook must
            // exist before Craft is first called.
            craftButtonAnim.animationEndedListeners += OnCraftButtonAnimationEnd;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Both handlers are subscribed only while the tab is enabled and are removed again in
            // OnDisable, so hidden tabs do not redo translations.
            LocalizationManager.Instance.onLanguageChanged += UpdateCraftMessage;
            LocalizationManager.Instance.onLanguageChanged += UpdateRecipeName;
            UpdateContent();
        }

        public override void UpdateContent()
        {
            // Selecting the current group again rebuilds its recipe list against the current
            // unlocks and stock.
            SetSelectedGroupButton(selectedGroupButton);
        }
        protected override void OnDisable()
        {
            base.OnDisable();
            LocalizationManager.Instance.onLanguageChanged -= UpdateCraftMessage;
            LocalizationManager.Instance.onLanguageChanged -= UpdateRecipeName;
        }

        /// <summary>
        /// Switches to the item's group, then selects its recipe if that recipe has a button. If
        /// the recipe is locked or not in that group's list, the selection made by SetSelectedGroup
        /// is kept.
        /// </summary>
        public void SelectCraftableItem(CraftableItemInfo info)
        {
            SetSelectedGroupButton(info.button);

            CraftRecipeButton recipeButton = GetRecipeButton(info.recipe);
            if(recipeButton != null)
            {
                SetSelectedRecipeButton(recipeButton);
            }
        }

        /// <summary>
        /// Linear search over the buttons now under the list container, comparing recipes by
        /// reference. Returns null when no button matches.
        /// </summary>
        private CraftRecipeButton GetRecipeButton(CraftRecipe recipe)
        {
            CraftRecipeButton[] buttons = recipeListContainer.GetComponentsInChildren<CraftRecipeButton>();
            foreach(CraftRecipeButton button in buttons)
            {
                if(button.Recipe == recipe)
                {
                    return button;
                }
            }
            return null;
        }

        /// <summary>
        /// The selected group button is marked by making it non-interactable and giving it the
        /// selected icon, and the previous one is restored first. Passing null only restores the
        /// previous button and leaves the recipe list as it is.
        /// </summary>
        public void SetSelectedGroupButton(CraftGroupButton craftGroupButton)
        {
            if(selectedGroupButton != null)
            {
                selectedGroupButton.GetComponent<Button>().interactable = true;
                selectedGroupButton.icon.sprite = selectedGroupButton.defaultIcon;
            }
            selectedGroupButton = craftGroupButton;
            if(selectedGroupButton != null)
            {
                selectedGroupButton.GetComponent<Button>().interactable = false;
                selectedGroupButton.icon.sprite = selectedGroupButton.selectedIcon;
                SetSelectedGroup(selectedGroupButton.craftRecipeList, selectedGroupButton.itemGroup);
            }
        }

        private void SetSelectedGroup(Jalmeria.Recipe.CraftRecipeList recipeList, ItemGroup itemGroup)
        {
            // itemGroup is dereferenced here, so every group button needs an item group assigned.
            itemGroupTitleText.Key = LocalizationManager.Instance.GetKey(itemGroup.name, LocalizationManager.TranslationCateg.ItemGroup);

            selectedRecipeList = recipeList;

            CraftRecipeButton prevSelectedButton = null;
            CraftRecipeButton firstButton = null;

            // The recipe list is rebuilt from nothing on every call, so buttons from the previous
            // group or state do not stay.
            Utility.RemoveAllChildren(recipeListContainer);

            // Fill recipe list container,
            foreach(CraftRecipeGroup recipeGroup in selectedRecipeList.groups)
            {
                foreach(CraftRecipe recipe in recipeGroup.recipes)
                {
                    // Locked recipes get no button at all, so they cannot be selected or crafted
                    // from this tab.
                    if (Jalmeria.Village.Village.Instance.unlocksManager.IsUnlocked(recipe))
                    {
                        // generate each recipe button
                        CraftRecipeButton button = Instantiate(craftRecipeButtonPrefab, recipeListContainer.transform, false);
                        button.Recipe = recipe;
                        button.icon.sprite = recipe.icon;
                        if (firstButton == null)
                        {
                            firstButton = button;
                        }

                        if (selectedRecipe == recipe)
                        {
                            prevSelectedButton = button;
                        }
                    }
                }
            }

            // The previously selected recipe wins if it is still unlocked in this list, and
            // otherwise the first unlocked recipe is chosen. If the list has no unlocked recipes,
            // null is passed, which hides the detail panel.
            SetSelectedRecipeButton(prevSelectedButton != null ? prevSelectedButton : firstButton);
        }

        /// <summary>
        /// Restores the old button's interactability, then disables the new one as the selection
        /// marker and fills the details. Every detail widget is shown or hidden together depending
        /// on whether a button is selected.
        /// </summary>
        public void SetSelectedRecipeButton(CraftRecipeButton recipeButton)
        {
            if(selectedRecipeButton != null)
            {
                selectedRecipeButton.GetComponent<Button>().interactable = true;
            }
            selectedRecipeButton = recipeButton;
            if(selectedRecipeButton != null)
            {
                selectedRecipeButton.GetComponent<Button>().interactable = false;
                SetSelectedRecipe(selectedRecipeButton.Recipe);

                if (animateProducedQuantity)
                {
                    animateProducedQuantity = false;
                    // DOTween punch: scale offset (1,1) over the configured duration, vibrato 10,
                    // elasticity 1.
                    selectedRecipeButton.quantityBackground.gameObject.transform.DOPunchScale(new Vector2(1f, 1f), producedQuantityTweenDuration, 10, 1f);
                }
            }

            selectedRecipePanel.SetActive(selectedRecipeButton != null);
            
            recipeNameText.gameObject.SetActive(selectedRecipeButton != null);
            recipeDescText.gameObject.SetActive(selectedRecipeButton != null);
            requiredTimeBar.gameObject.SetActive(selectedRecipeButton != null);
            requiredSkillIcon.gameObject.SetActive(selectedRecipeButton != null);
            storageRequirementIcon.gameObject.SetActive(selectedRecipeButton != null);
            // The workshop icon appears only for recipes that name a workshop prefab. The null
            // check comes first, so selectedRecipe is not read when nothing is selected.
            workshopRequirementIcon.gameObject.SetActive(selectedRecipeButton != null && selectedRecipe.workshopRequirement.workshopPrefab != null);

            if(selectedRecipeButton == null)
            {
                // The tool strength container is only hidden here, because SetSelectedRecipe turns
                // it on or off for a selected recipe.
                toolStrengthBarContainer.gameObject.SetActive(false);
            }
        }

        private void SetSelectedRecipe(CraftRecipe recipe)
        {
            selectedRecipe = recipe;
            // The cast gives null for plain recipes, and that null decides between plain name rows
            // and tool strength bar rows below.
            ToolCraftRecipe toolRecipe = recipe as ToolCraftRecipe;

            UpdateRecipeName();
            
            recipeDescText.Key = LocalizationManager.Instance.GetKey(recipe.product.item.name, LocalizationManager.TranslationCateg.ItemDesc);
            // Required time depends on the currently selected villager's skill progress, so it is
            // recomputed whenever a recipe is shown.
            requiredTimeBar.SetTime(GetRequiredTime());
            requiredSkillIcon.SetData(recipe.skillRequirement.skill, recipe.skillRequirement.minLevel);
            toolStrengthBarContainer.SetActive(toolRecipe != null);
            storageRequirementIcon.SetOK(Jalmeria.Village.Village.Instance.stockManager.CanStore(recipe.product.item, recipe.product.quantity));

            workshopRequirementIcon.SetRequirement(recipe.workshopRequirement);

            Utility.RemoveAllChildren(requiredElementNameList);
            Utility.RemoveAllChildren(requiredElementMaterialList);
            // Name rows and selectors are created in the same loop, so child i of each list
            // belongs to materialRequirements[i]. OnMaterialSelected, Craft and CanCraft all rely
            // on that index pairing.
            for (int i = 0; i < recipe.materialRequirements.Length; i++)
            {
                MaterialRequirement materialRequirement = recipe.materialRequirements[i];

                if (toolRecipe == null)
                {
                    RequiredElementName name = Instantiate(requiredElementNamePrefab, requiredElementNameList.transform, false);
                    name.nameText.Key = RecipeUtility.GetRequiredElementName(materialRequirement);
                }
                else
                {
                    ToolRequiredElementBar name = Instantiate(toolRequiredElementBarPrefab, requiredElementNameList.transform, false);
                    name.GetComponentInChildren<LocalizedUIText>().Key = RecipeUtility.GetRequiredElementName(materialRequirement);
                }
                List<AvailableItemInfo> availableItems = RecipeUtility.FindAvailableItems(Jalmeria.Village.Village.Instance.GetItemInstances(), materialRequirement);
                RequiredMaterialSelector selector = Instantiate(requiredElementMaterialPrefab, requiredElementMaterialList.transform, false);

                selector.SetData(availableItems, materialRequirement.quantity, true, null);
                selector.index = i;
                selector.SelectionChangeListeners += OnMaterialSelected;
                // Called once straight away so the tool bars and the message reflect each
                // selector's initial choice before the player changes anything.
                OnMaterialSelected(selector);
            }
            Utility.ValidateScrollRectPosition(materialsScrollRect);

            VillagerSelector.Instance.SetRequiredTime(GetRequiredTime());
            
            // Needed for recipes with zero material requirements, where the loop never runs the
            // check; otherwise it repeats the last selector's refresh.
            UpdateCraftMessage();
        }

        /// <summary>
        /// For tool recipes, the selector's sibling index finds the matching bar row, whose
        /// strength is recomputed from the chosen material before the total is updated.
        /// </summary>
        private void OnMaterialSelected(RequiredMaterialSelector selector)
        {
            if(selectedRecipe is ToolCraftRecipe)
            {
                ToolRequiredElementBar barElement = requiredElementNameList.transform.GetChild(selector.transform.GetSiblingIndex()).GetComponent<ToolRequiredElementBar>();
                barElement.structureBar.Amount = RecipeUtility.GetBarAmount(structureAttributeName, selector, (selectedRecipe as ToolCraftRecipe).attributeCalculations);
                UpdateGlobalBar();
            }

            UpdateCraftMessage();
        }

        /// <summary>
        /// Sums the strength of every tool bar row into the overall strength bar. Example: rows of
        /// 2, 3 and 1 give a strength of 6.
        /// </summary>
        private void UpdateGlobalBar()
        {
            int globalQuantity = 0;

            ToolRequiredElementBar[] bars = requiredElementNameList.GetComponentsInChildren<ToolRequiredElementBar>();
            foreach(ToolRequiredElementBar bar in bars)
            {
                globalQuantity += bar.structureBar.Amount;
            }

            toolStrengthBar.Amount = globalQuantity;
        }

        /// <summary>
        /// Scales the recipe's base time by the selected villager's progress in the required skill,
        /// so the same recipe can cost different villagers different amounts of time.
        /// </summary>
        private int GetRequiredTime()
        {
            return Utility.GetRequiredTime(selectedRecipe.requiredTime, Utility.GetProgress(VillagerSelector.Instance.SelectedVillager, selectedRecipe.skillRequirement.skill), 1f);
        }

        /// <summary>
        /// Stops at the first call to CanCraft that fails. When flicker is true, every failing
        /// requirement is highlighted as well.
        /// </summary>
        public void Craft(bool flicker = false)
        {
            if(!CanCraft(flicker))
            {
                return;
            }

            // Input stays locked until DoCraft runs at the end of the animation. Materials and the
            // product are handled at once, but villager time is spent only then.
            InteractionManager.Instance.SetAllInteractionsPermitted(false);

            craftButtonAnim.StartAnim(ProgressBarAnim.DEFAULT_DURATION);

            // consume items
            RequiredMaterialSelector[] selectors = requiredElementMaterialList.GetComponentsInChildren<RequiredMaterialSelector>();
            // Selector i is matched to materialRequirements[i] through the creation order kept by
            // SetSelectedRecipe.
            for (int i=0; i< selectors.Length; i++)
            {
                RequiredMaterialSelector selector = selectors[i];
                RecipeUtility.ConsumeItems(selector.GetSelectedFrame().GetItemInfo(), selectedRecipe.materialRequirements[i].quantity);
            }
            // generate product
            ItemInstance itemInstance = RecipeUtility.InstantiateProduct(selectedRecipe.product);
            // initialize tool
            if(selectedRecipe is ToolCraftRecipe)
            {
                ToolInstance itemTool = itemInstance.GetComponent<ToolInstance>();
                // Uses the bar total as it stands at craft time. Example: a strength of 5 with a
                // multiplier of 10 gives 50 uses, with remainingUses starting full at 50.
                itemTool.remainingUses = itemTool.maxUses = toolStrengthBar.Amount * GameConstants.Instance.toolStrengthMultiplier;
            }

            RuntimeManager.PlayOneShot(selectedRecipe.craftSound);

            // start craft anim in button
            // when anim is finished, call DoCraft
        }

        /// <summary>
        /// Runs the checks only to refresh the message text and discards the result.
        /// </summary>
        private void UpdateCraftMessage()
        {
            CanCraft(false);
        }

        /// <summary>
        /// Checks skill, materials, time, storage space and workshop in that order. The message
        /// comes from the first failure only, but later checks still run so that, with flicker,
        /// every unmet requirement is highlighted. Returns true only when nothing failed.
        /// </summary>
        private bool CanCraft(bool flicker = false)
        {
            // check requirements
            string message = null; // if a requirement is missing, then a message is not null

            if (!Utility.IsSkilledEnough(VillagerSelector.Instance.SelectedVillager, selectedRecipe.skillRequirement))
            {
                message = LocalizationManager.Instance.GetTranslation("NotSkilledEnoughMessage");
                if (flicker)
                {
                    UIManager.Instance.StartImageFlickering(requiredSkillIcon.starsBg, 0.25f);
                }
            }

            RequiredMaterialSelector[] selectors = requiredElementMaterialList.GetComponentsInChildren<RequiredMaterialSelector>();
            for(int i=0; i<selectors.Length; i++)
            {
                if(!selectors[i].GetSelectedFrame().IsQuantitySufficient())
                {
                    // For a requirement tied to a specific item, the message names the selected
                    // item; for a category requirement, it names the material category.
                    string itemName = selectedRecipe.materialRequirements[i].referenceItem ? LocalizationManager.Instance.GetTranslation(selectors[i].GetSelectedFrame().GetItemInfo().item.name, LocalizationManager.TranslationCateg.Item)
                                                                                           : LocalizationManager.Instance.GetTranslation(selectedRecipe.materialRequirements[i].category.name, LocalizationManager.TranslationCateg.MatCateg);
                    
                    if(message == null)
                    {
                        message = LocalizationManager.Instance.GetTranslation("NotEnoughMaterialMessage").Replace("%itemName%", itemName);
                    }
                    if(flicker)
                    {
                        selectors[i].GetComponent<Image>().DOColor(notEnoughMaterialBackgroundColor, 0.25f).SetLoops(4, LoopType.Yoyo);
                        requiredElementNameList.transform.GetChild(i).GetComponent<RequiredElementName>().backgroundImage.DOColor(notEnoughMaterialBackgroundColor, 0.25f).SetLoops(4, LoopType.Yoyo);
                    }
                }
            }

            if(VillagerSelector.Instance.SelectedVillager.actionTime < GetRequiredTime())
            {
                if (message == null)
                {
                    message = LocalizationManager.Instance.GetTranslation("NotEnoughTimeMessage");
                }
                if (flicker)
                {
                    UIManager.Instance.StartImageFlickering(requiredTimeBar.image, 0.25f);
                    UIManager.Instance.StartImageFlickering(VillagerSelector.Instance.selectedVillagerPanel.villagerTimeBar.requiredTimeBarImage, 0.25f);
                }
            }

            if(!Jalmeria.Village.Village.Instance.stockManager.CanStore(selectedRecipe.product.item, selectedRecipe.product.quantity))
            {
                if (message == null)
                {
                    message = LocalizationManager.Instance.GetTranslation("WarehousesFullMessage");
                }
                if (flicker)
                {
                    UIManager.Instance.StartImageFlickering(storageRequirementIcon.backgroundImage, 0.25f);
                }
            }

            // The workshop is checked only when the recipe names a workshop prefab.
            if(selectedRecipe.workshopRequirement.workshopPrefab != null && !Jalmeria.Village.Village.Instance.HasWorkshop(selectedRecipe.workshopRequirement.workshopPrefab))
            {
                if (message == null)
                {
                    message = LocalizationManager.Instance.GetTranslation("WorkshopRequiredMessage");
                }
                if (flicker)
                {
                    UIManager.Instance.StartImageFlickering(workshopRequirementIcon.backgroundImage, 0.25f);
                }
            }

            if (message == null)
            {
                messageText.text = LocalizationManager.Instance.GetTranslation("CanCraftMessage");
                return true; // in this case, messageText will inform that craft is possible
            }
            else
            {
                messageText.text = message;
                if(flicker)
                {
                    messageText.DOColor(Color.red, 0.25f).SetLoops(4, LoopType.Yoyo);
                    // Stops the UIManager flicker after one second, the same as the four 0.25
                    // second colour loops.
                    Invoke("StopImageFlickering", 1f);
                }
            }
            return false;
        }

        private void StopImageFlickering()
        {
            UIManager.Instance.StopBrightFlicker();
        }


        private void OnCraftButtonAnimationEnd()
        {
            // Reached through the listener added in Awake when the craft button animation
            // finishes.
            DoCraft();
        }

        private void DoCraft()
        {
            // Spends the recipe's time from the selected villager and passes the skill requirement
            // along with it.
            VillagerSelector.Instance.SpendTime(GetRequiredTime(), selectedRecipe.skillRequirement);
            if (Jalmeria.Village.Village.Instance.villageItemsChanged != null)
            {
                Jalmeria.Village.Village.Instance.villageItemsChanged();
            }
            animateProducedQuantity = true;
            // With animateProducedQuantity set, rebuilding the current group reselects the crafted
            // recipe, if it is still unlocked, and punches its quantity badge. The detail panel is
            // also refreshed against the new stock.
            SetSelectedGroupButton(selectedGroupButton);

            InteractionManager.Instance.SetAllInteractionsPermitted(true);
        }

        /// <summary>
        /// Finds the group button for an item group by reference, or returns null if none of
        /// craftGroupButtons matches.
        /// </summary>
        public CraftGroupButton GetCraftGroupButton(ItemGroup itemGroup)
        {
            foreach(CraftGroupButton button in craftGroupButtons)
            {
                if(button.itemGroup == itemGroup)
                {
                    return button;
                }
            }
            return null;
        }

        /// <summary>
        /// Picks the singular or plural template by product quantity and fills in the translated
        /// item name. Example: a quantity of 3 uses "CraftRecipeNameSeveral" with %quantity%
        /// replaced by "3". Does nothing while no recipe is selected.
        /// </summary>
        private void UpdateRecipeName()
        {
            if (selectedRecipe != null)
            {
                recipeNameText.text = LocalizationManager.Instance.GetTranslation(selectedRecipe.product.quantity == 1 ? "CraftRecipeNameOne" : "CraftRecipeNameSeveral")
                                                .Replace("%name%", LocalizationManager.Instance.GetTranslation(selectedRecipe.product.item.name, LocalizationManager.TranslationCateg.Item))
                                                .Replace("%quantity%", selectedRecipe.product.quantity.ToString());
            }
        }
    }
}
