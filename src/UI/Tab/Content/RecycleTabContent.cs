/*
 * Shows what the selected recyclable would yield and cost, and checks whether the selected
 * villager can recycle it. SetSelectedRecyclable swaps the empty and filled panels, fills in the
 * preview, texts, required time, product list and the skill, tool and storage indicators, then
 * reports the time to the villager selector. CanRecycle re-derives the same time, tool and storage
 * conditions to write a status message, and can flicker the widgets that fail. Enabling the tab
 * clears the selection, and while the tab is enabled a language change rewrites the message.
 */
using DG.Tweening;
using FMODUnity;
using Jalmeria.Building;
using Jalmeria.Item;
using Jalmeria.Item.Tool;
using Jalmeria.Localization;
using Jalmeria.Map;
using Jalmeria.Map.Renderer;
using Jalmeria.Recipe;
using Jalmeria.UI.Time;
using Jalmeria.UI.VillagerUI;
using Jalmeria.Village;
using Jalmeria.Village.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace Jalmeria.UI.Tab.Content
{
    public class RecycleTabContent : TabContent
    {
        /// <summary>
        /// Exactly one of these two groups is active: the empty set when nothing is selected, the
        /// other set otherwise.
        /// </summary>
        public GameObject[] emptySelectionGamePanels;
        public GameObject[] nonEmptySelectionGamePanels;

        public Image recyclableImage;
        public RequiredTimeBar requiredTimeBar;
        public LocalizedUIText nameText;
        public LocalizedUIText descText;
        public GameObject recyclingProductsList;
        public RecyclingProductPanel recyclingProductPanelPrefab;
        public ToolRequirementIcon toolRequirementIcon;
        public StorageRequirementIcon storageRequirementIcon;
        public RequiredSkillIcon requiredSkillIcon;
        public Text messageText;
        public RecycleTool recycleTool;
        public ScrollRect productsScrollRect;

        /// <summary>
        /// Kept so UpdateContent can redraw the same selection and CanRecycle can check it.
        /// </summary>
        private IRecyclable selectedRecyclable;

        private void Start()
        {
            
        }


        protected override void OnEnable()
        {
            base.OnEnable();
            // Every enable starts with no selection, which shows the empty panels and sets the
            // villager selector's required time to 0.
            SetSelectedRecyclable(null);
            LocalizationManager.Instance.onLanguageChanged += UpdateRecycleMessage;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            LocalizationManager.Instance.onLanguageChanged -= UpdateRecycleMessage;
            // Clears the recycle tool's graphic feedback when the tab closes.
            recycleTool.RemoveGraphicFeedback();
        }

        public override void UpdateContent()
        {
            // Re-applying the current selection recomputes every value that depends on the
            // selected villager and the stock.
            SetSelectedRecyclable(selectedRecyclable);
            recycleTool.UpdateHoveredRecyclableGraphicFeedback();
        }

        public void SetSelectedRecyclable(IRecyclable recyclable)
        {
            selectedRecyclable = recyclable;

            foreach (GameObject emptySelectionGamePanel in emptySelectionGamePanels)
            {
                emptySelectionGamePanel.SetActive(recyclable == null);
            }

            foreach (var nonEmptySelectionGamePanel in nonEmptySelectionGamePanels)
            {
                nonEmptySelectionGamePanel.SetActive(recyclable != null);
            }

            if (recyclable != null)
            {
                // The recyclable is cast to MonoBehaviour to reach its components and name; the
                // preview sprite depends on the renderer type.
                MapEntityRenderer renderer = ((MonoBehaviour)recyclable).GetComponent<MapEntityRenderer>();

                if (renderer is SimpleRenderer)
                {
                    SimpleRenderer simpleRenderer = (SimpleRenderer)renderer;
                    recyclableImage.sprite = simpleRenderer.GetPreviewSprite();
                }else if (renderer is MultiCellRenderer)
                {
                    MapEntity mapEntity = ((MonoBehaviour)recyclable).GetComponent<MapEntity>();
                    MultiCellRenderer multiCellRenderer = (MultiCellRenderer)renderer;
                    
                    // Multi-cell entities use the first sprite of their middle cell: for a 3 by 2
                    // footprint, integer division gives cell (1, 1).
                    recyclableImage.sprite = multiCellRenderer.graphics.GetSprites(mapEntity.physicsModel.Width/2,mapEntity.physicsModel.Height/2)[0].GetComponent<SpriteRenderer>().sprite;
                } else if (renderer is BuildingRenderer)
                {

                    // Buildings use their icon rather than a rendered sprite.
                    recyclableImage.sprite = ((Building.Building) selectedRecyclable).icon;
                }
                else
                {
                    // An unhandled renderer only logs an error and leaves the previous sprite in
                    // place.
                    Debug.LogError("Unmanaged MapEntityRenderer type : "+renderer.GetType());
                }
                Utility.MakeImageFitParentButNotPixelated(recyclableImage);

                nameText.Key = LocalizationManager.Instance.GetKey(((MonoBehaviour)recyclable).name,
                    LocalizationManager.TranslationCateg.MapEntity);
                descText.Key = LocalizationManager.Instance.GetKey(((MonoBehaviour)recyclable).name,
                    LocalizationManager.TranslationCateg.MapEntityDesc);
                
                // The time depends on both the selected villager and the recyclable, so it is
                // recomputed whenever the selection is applied.
                int requiredTime = RecycleTool.GetRequiredTime(VillagerSelector.Instance.SelectedVillager,recyclable); 
                requiredTimeBar.SetTime(requiredTime);

                Utility.RemoveAllChildren(recyclingProductsList);
                RecyclingProduct[] recyclingProducts = recyclable.GetRecycleProducts();
                foreach (RecyclingProduct product in recyclingProducts)
                {
                    RecyclingProductPanel resourcePanel =
                        Instantiate(recyclingProductPanelPrefab, recyclingProductsList.transform, false);
                    resourcePanel.SetProduct(product);
                }

                requiredSkillIcon.SetData(recyclable.GetRecycleSkillRequirement().skill,
                    recyclable.GetRecycleSkillRequirement().minLevel);
                
                // With no skill there is no required tool, so null goes to both the icon and the
                // equipped-tool slot.
                Item.Tool.ToolCategory requiredTool = recyclable.GetRecycleSkillRequirement().skill==null? null : recyclable.GetRecycleSkillRequirement().skill.requireTool;
                toolRequirementIcon.SetData(requiredTool, recyclable.GetRecycleRequiredToolUses());
                VillagerSelector.Instance.selectedVillagerPanel.toolItemFrame.GetComponent<EquippedToolDroppable>().SetRequiredToolCategory(requiredTool);

                // Products are split into parallel item and quantity arrays, the form the stock
                // manager's CanStore takes; CanRecycle builds the same arrays again.
                Item.Item[] items = new Item.Item[recyclingProducts.Length];
                int[] quantities = new int[items.Length];
                for (int i = 0; i < items.Length; i++)
                {
                    items[i] = recyclingProducts[i].itemEntity.Item;
                    quantities[i] = recyclingProducts[i].quantity;
                }
                storageRequirementIcon.SetOK(Village.Village.Instance.stockManager.CanStore(items, quantities));

                VillagerSelector.Instance.SetRequiredTime(requiredTime);
            }
            else
            {
                VillagerSelector.Instance.SetRequiredTime(0);
            }
                // Runs in both branches, after the product list may have changed.
                Utility.ValidateScrollRectPosition(productsScrollRect);

        }
        
        /// <summary>
        /// Returns wether or not we have the required thing to recycle
        /// </summary>
        public bool CanRecycle(bool flicker=false)
        {
            // Returns false without touching the message when nothing is selected or it is already
            // recycled. Otherwise it checks time, tool and storage in that order; the first
            // failure sets the message, and later failures only flicker their widgets.
            if (selectedRecyclable == null || selectedRecyclable.IsRecycled()) return false;
            string message = null;
            if (VillagerSelector.Instance.SelectedVillager.actionTime <
                RecycleTool.GetRequiredTime(VillagerSelector.Instance.SelectedVillager, selectedRecyclable))
            {
                message = LocalizationManager.Instance.GetTranslation("NotEnoughTimeMessage");

                if (flicker)
                {
                    UIManager.Instance.StartImageFlickering(
                        requiredTimeBar.image,0.25f);
                    UIManager.Instance.StartImageFlickering(
                        VillagerSelector.Instance.selectedVillagerPanel.villagerTimeBar.requiredTimeBarImage,0.25f);
                }
            }


            ItemInstance equippedItem = VillagerSelector.Instance.SelectedVillager.EquippedTool;
            // A tool is only required when the recycle skill names one; the check fails when
            // nothing is equipped or the equipped tool's category differs.
            if (selectedRecyclable.GetRecycleSkillRequirement().skill != null &&
                selectedRecyclable.GetRecycleSkillRequirement().skill.requireTool != null)
            {
                if (equippedItem == null || 
                    equippedItem.Item.GetComponent<Item.Tool.Tool>().category !=
                    selectedRecyclable.GetRecycleSkillRequirement().skill.requireTool)
                {
                    if (message == null)
                        message = LocalizationManager.Instance.GetTranslation("RequiredToolMessage");
                    if (flicker)
                    {
                        UIManager.Instance.StartImageFlickering(
                            toolRequirementIcon.backgroundImage,0.25f);
                        UIManager.Instance.StartImageFlickering(
                            VillagerSelector.Instance.selectedVillagerPanel.toolItemFrame.backgroundImage,0.25f);
                    }
                }
            }
            
            
            
            RecyclingProduct[] recyclingProducts = selectedRecyclable.GetRecycleProducts();
            Item.Item[] items = new Item.Item[recyclingProducts.Length];
            int[] quantities = new int[items.Length];
            for (int i = 0; i < items.Length; i++)
            {
                items[i] = recyclingProducts[i].itemEntity.Item;
                quantities[i] = recyclingProducts[i].quantity;
            }
            
            if (!Village.Village.Instance.stockManager.CanStore(items, quantities))
            {
                if (message == null)
                    message = LocalizationManager.Instance.GetTranslation("WarehousesFullMessage");
                if (flicker)
                {
                    UIManager.Instance.StartImageFlickering(storageRequirementIcon.backgroundImage,0.25f);
                }
            }
            
            if (message == null)
            {
                // Unlike planting, passing every check here is enough to return true.
                messageText.text = LocalizationManager.Instance.GetTranslation("CanRecycleMessage");
                return true;
            }
            else
            {
                messageText.text = message;
                if (flicker)
                {
                    // Four yoyo loops of 0.25 seconds last one second and end on the original
                    // colour, matching the delayed stop of the image flickering.
                    messageText.DOColor(Color.red, 0.25f).SetLoops(4, LoopType.Yoyo);
                    Invoke(nameof(StopImageFlickering),1);
                    }
                return false;
            }
        }
        private void StopImageFlickering(){
            UIManager.Instance.StopBrightFlicker();
        }

       
        
        private void UpdateRecycleMessage()
        {
            // Called on a language change only to rewrite the message; the result is ignored.
            CanRecycle();
        }
    }
}
