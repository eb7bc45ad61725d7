/*
 * Shows the details of a harvestable map entity and decides whether the selected villager can
 * harvest it. SetSelectedHarvestable fills the preview sprite, name, time bar, product list, and
 * skill, tool and storage requirement icons, and it passes the time cost and required tool
 * category to the villager selector. CanHarvest checks time, equipped tool and storage space,
 * writes a message and, when asked, flickers the failing widgets. Enabling the tab clears the
 * selection. Disabling it clears harvestTool's feedback and the language hook.
 */
using Jalmeria.Item.Tool;
using Jalmeria.Localization;
using Jalmeria.Map;
using Jalmeria.Map.Renderer;
using Jalmeria.Recipe;
using Jalmeria.UI.Time;
using Jalmeria.UI.VillagerUI;
using Jalmeria.Village;
using Jalmeria.Village.Manager;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Jalmeria.Item;

namespace Jalmeria.UI.Tab.Content
{
    public class HarvestTabContent : TabContent
    {
        /// <summary>
        /// Shown only while nothing is selected, as the opposite of nonEmptySelectionGamePanels.
        /// </summary>
        public GameObject[] emptySelectionGamePanels;
        public GameObject[] nonEmptySelectionGamePanels;

        public Image harvestableImage;
        public RequiredTimeBar requiredTimeBar;
        public LocalizedUIText nameText;
        public LocalizedUIText descText;
        public GameObject harvestProductsList;
        public HarvestProductPanel harvestProductPanelPrefab;

        public ToolRequirementIcon toolRequirementIcon;
        public StorageRequirementIcon storageRequirementIcon;
        public RequiredSkillIcon requiredSkillIcon;

        public Text messageText;
        
        public HarvestTool harvestTool;

        private Harvestable selectedHarvestable;

        private void Start()
        {
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Each time the tab opens it starts with no selection, which also resets the villager
            // selector's required time to zero.
            SetSelectedHarvestable(null);
            LocalizationManager.Instance.onLanguageChanged += UpdateHarvestMessage;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            LocalizationManager.Instance.onLanguageChanged -= UpdateHarvestMessage;

            // Removes harvestTool's on-map feedback so it does not remain while the tab is hidden.
            harvestTool.RemoveGraphicFeedback();
        }

        public override void UpdateContent()
        {
            // Reapplies the current selection so time and requirement icons follow the currently
            // selected villager, then refreshes the hover feedback.
            SetSelectedHarvestable(selectedHarvestable);
            harvestTool.UpdateHoveredHarvestableGraphicFeedback();
        }

        public void SetSelectedHarvestable(Harvestable harvestable)
        {
            selectedHarvestable = harvestable;
            foreach(GameObject panel in emptySelectionGamePanels)
            {
                panel.SetActive(harvestable == null);
            }
            foreach(GameObject panel in nonEmptySelectionGamePanels)
            {
                panel.SetActive(harvestable != null);
            }
            if(harvestable != null)
            {
                // preview icon
                MapEntityRenderer renderer = harvestable.GetComponent<MapEntityRenderer>();
                // The preview sprite is taken in a different way for each renderer type. An
                // unknown type only logs an error and keeps the previous sprite.
                if(renderer is SimpleRenderer)
                {
                    SimpleRenderer simpleRenderer = (SimpleRenderer)renderer;
                    harvestableImage.sprite = simpleRenderer.graphics.GetSkin(simpleRenderer.skinIndex).GetComponent<SpriteRenderer>().sprite;
                }
                else if (renderer is MultiCellRenderer)
                {
                    MapEntity mapEntity = harvestable.GetComponent<MapEntity>();

                    MultiCellRenderer multiCellRenderer = (MultiCellRenderer)renderer;
                    // Asks the graphics for half the model's width and height, using integer
                    // division, and shows the first sprite returned. Example: a 5 by 3 model gives
                    // 2 and 1.
                    harvestableImage.sprite = multiCellRenderer.graphics.GetSprites(mapEntity.physicsModel.Width / 2, mapEntity.physicsModel.Height / 2)[0].GetComponent<SpriteRenderer>().sprite;
                }
                else if (renderer is FishRenderer)
                {
                    // in this case, only one sprite is shown, that might change someday
                    harvestableImage.sprite = ((FishRenderer)renderer).seGraphics.GetSkin(0).GetComponent<SpriteRenderer>().sprite;
                }
                else if (renderer is ComplexTerrainRenderer)
                {
                    ComplexTerrainRenderer complexTerrainRenderer = renderer as ComplexTerrainRenderer;
                    harvestableImage.sprite = complexTerrainRenderer.topSoilSprites[complexTerrainRenderer.startSkinIndex];
                }
                else
                {
                    Debug.LogError("Unmanaged MapEntityRenderer type : " + renderer.GetType());
                }
                Utility.MakeImageFitParentButNotPixelated(harvestableImage);
                
                nameText.Key = LocalizationManager.Instance.GetKey(harvestable.name, LocalizationManager.TranslationCateg.MapEntity);
                descText.Key = LocalizationManager.Instance.GetKey(harvestable.name, LocalizationManager.TranslationCateg.MapEntityDesc);

                // Required time depends on both the selected villager and the harvestable.
                int requiredTime = HarvestTool.GetRequiredTime(VillagerSelector.Instance.SelectedVillager, harvestable);
                requiredTimeBar.SetTime(requiredTime);

                Utility.RemoveAllChildren(harvestProductsList);
                foreach(HarvestProduct product in harvestable.products)
                {
                    HarvestProductPanel panel = Instantiate(harvestProductPanelPrefab, harvestProductsList.transform, false);
                    panel.SetProduct(product);
                }

                requiredSkillIcon.SetData(harvestable.skillRequirement.skill, harvestable.skillRequirement.minLevel);

                // With no skill there is no tool category; otherwise the skill's own requireTool
                // is used, which may itself be null.
                ToolCategory reqToolCategory = harvestable.skillRequirement.skill == null ? null : harvestable.skillRequirement.skill.requireTool;
                toolRequirementIcon.SetData(reqToolCategory, harvestable.requiredToolUses);
                // Tells the villager's tool slot which tool category this harvest accepts.
                VillagerSelector.Instance.selectedVillagerPanel.toolItemFrame.GetComponent<EquippedToolDroppable>().SetRequiredToolCategory(reqToolCategory);

                // Parallel arrays: entry i of both comes from products[i], so every product is
                // checked for storage as one batch.
                Item.Item[] itemEntities = new Item.Item[harvestable.products.Length];
                int[] quantities = new int[itemEntities.Length];
                for (int i = 0; i < itemEntities.Length; i++)
                {
                    itemEntities[i] = harvestable.products[i].itemEntity.Item;
                    quantities[i] = harvestable.products[i].quantity;
                }
                storageRequirementIcon.SetOK(Jalmeria.Village.Village.Instance.stockManager.CanStore(itemEntities, quantities));

                VillagerSelector.Instance.SetRequiredTime(requiredTime);
            }
            else
            {
                // Clearing the selection sets the villager selector's required time to zero.
                VillagerSelector.Instance.SetRequiredTime(0);
            }
        }

        /// <summary>
        /// Returns false without touching the message when nothing is selected or the target was
        /// already harvested. Otherwise it checks time, tool and storage; the first failure sets
        /// the message, and with flicker every failing check is highlighted.
        /// </summary>
        public bool CanHarvest(bool flicker = false)
        {
            if (selectedHarvestable == null || selectedHarvestable.harvested)
            {
                return false;
            }



            string message = null;

            // check time
            if (VillagerSelector.Instance.SelectedVillager.actionTime < HarvestTool.GetRequiredTime(VillagerSelector.Instance.SelectedVillager, selectedHarvestable))
            {
                message = LocalizationManager.Instance.GetTranslation("NotEnoughTimeMessage");
                if (flicker)
                {
                    UIManager.Instance.StartImageFlickering(requiredTimeBar.image, 0.25f);
                    UIManager.Instance.StartImageFlickering(VillagerSelector.Instance.selectedVillagerPanel.villagerTimeBar.requiredTimeBarImage, 0.25f);
                }
            }

            // check tool
            ItemInstance equippedTool = VillagerSelector.Instance.SelectedVillager.EquippedTool;
            // The tool check applies only when the skill names a required tool. It fails when
            // nothing is equipped or the equipped tool's category differs.
            if (selectedHarvestable.skillRequirement.skill != null && selectedHarvestable.skillRequirement.skill.requireTool != null)
            {
                if(equippedTool == null || equippedTool.Item.GetComponent<Item.Tool.Tool>().category != selectedHarvestable.skillRequirement.skill.requireTool)
                {
                    if (message == null)
                    {
                        message = LocalizationManager.Instance.GetTranslation("RequiredToolMessage");
                    }
                    if (flicker)
                    {
                        UIManager.Instance.StartImageFlickering(toolRequirementIcon.backgroundImage, 0.25f);
                        UIManager.Instance.StartImageFlickering(VillagerSelector.Instance.selectedVillagerPanel.toolItemFrame.backgroundImage, 0.25f);
                    }
                }
            }

            Item.Item[] itemEntities = new Item.Item[selectedHarvestable.products.Length];
            int[] quantities = new int[itemEntities.Length];
            for (int i = 0; i < itemEntities.Length; i++)
            {
                itemEntities[i] = selectedHarvestable.products[i].itemEntity.Item;
                quantities[i] = selectedHarvestable.products[i].quantity;
            }
            if(!Jalmeria.Village.Village.Instance.stockManager.CanStore(itemEntities, quantities))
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

            if(message == null)
            {
                messageText.text = LocalizationManager.Instance.GetTranslation("CanHarvestMessage");
                return true;
            }
            else
            {
                messageText.text = message;
                if (flicker)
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
        /// <summary>
        /// Refreshes the message after a language change and ignores the result.
        /// </summary>
        private void UpdateHarvestMessage()
        {
            CanHarvest(false);
        }
    }
}
