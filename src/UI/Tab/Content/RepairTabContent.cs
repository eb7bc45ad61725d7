/*
 * Drives the repair tab. When the tab is enabled, every finished building below full structure
 * gets a marker on the map, and the player selects one of them to repair. For the selected
 * building, the time and material needs are summed over its damaged elements and shown as rows,
 * each pairing a name with a material selector. The status message is checked again whenever a
 * selection or the language changes. Repair checks with CanRepair, locks interactions, fills the
 * marker's stars, sends the chosen items flying to the building and starts the button animation.
 * When that animation ends, the structure is restored, the time is spent, the marker is destroyed
 * and the selection is cleared.
 */
namespace Jalmeria.UI.Tab.Content
{
    using UnityEngine;
    using UnityEngine.UI;
    using System.Collections.Generic;
    using DG.Tweening;
    using Jalmeria.Recipe;
    using Jalmeria.Map;
    using Jalmeria.Building;
    using Jalmeria.Village;
    using Jalmeria.Item;
    using Jalmeria.UI.Craft;
    using Jalmeria.Localization;
    using Jalmeria.UI.Material;
    using Jalmeria.UI.Time;
    using Jalmeria.UI.MapUI;
    using Jalmeria.UI.VillagerUI;

    public class RepairTabContent : TabContent
    {
        public LocalizedUIText emptySelectionText;
        /// <summary>
        /// Keys that UpdateContent chooses between when nothing is selected, depending on whether
        /// any building is repairable.
        /// </summary>
        public string noDamagedBuildingTextKey;
        public string selectBuildingOnMapTextKey;
        public GameObject emptySelectionPanel;
        /// <summary>
        /// Panels shown only while a building is selected, as the counterpart of
        /// emptySelectionPanel.
        /// </summary>
        public GameObject[] nonEmptySelectionPanels;
        public LocalizedUIText selectedBuildingName;
        public Image selectedBuildingImage;
        public Jalmeria.UI.Build.BuildingStarBar structureBar;
        public Jalmeria.UI.Build.BuildingStarBar thermicBar;
        public RequiredTimeBar requiredTimeBar;
        public GameObject requiredElementNameList;
        public GameObject requiredElementMaterialList;
        public RequiredElementName requiredElementNamePrefab;
        public RequiredMaterialSelector requiredElementMaterialPrefab;
        public Text messageText;
        public Button repairButton;
        public ProgressBarAnim repairButtonAnim;
        public Color notEnoughMaterialBackgroundColor;
        public DamagedBuildingUIOnMap damagedBuildingUIOnMapPrefab;
        public ScrollRect materialsScrollRect;

        private Building selectedBuilding;
        /// <summary>
        /// Whole hours needed, rounded up from the summed element times.
        /// </summary>
        private int requiredTime;
        /// <summary>
        /// One entry per material requirement of the building process, in the same order, including
        /// zeros; the zeros are left out when items are consumed, as their rows are.
        /// </summary>
        private List<int> requiredMaterialQuantities;

        public Building SelectedBuilding { get { return selectedBuilding; } }

        /// <summary>
        /// The end of the repair animation is what applies the repair, so this listener is attached
        /// once for the object's lifetime.
        /// </summary>
        private void Awake()
        {
            repairButtonAnim.animationEndedListeners += OnRepairButtonAnimationEnd;
        }

        /// <summary>
        /// Refreshes the panels each time the tab opens, so they reflect the current stock and
        /// damage.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            UpdateContent();
            LocalizationManager.Instance.onLanguageChanged += UpdateRepairMessage;

            Building[] damageableBuildings = Village.Instance.levelMap.ListMapEntitiesWithComponent<Building>();
            foreach (Building building in damageableBuildings)
            {
                // Only finished buildings below maximum structure get a marker; unfinished ones
                // are skipped even when damaged.
                if (building.spentBuildTime == building.requiredBuildTime
                    && building.CurrentStructure < building.maxStructure)
                {
                    CreateDamagedBuildingUIOnMap(building);
                }
            }
        }

        /// <summary>
        /// Closing the tab removes all map markers through UIOnMapManager and drops the selection
        /// highlight, but selectedBuilding itself is kept.
        /// </summary>
        protected override void OnDisable()
        {
            base.OnDisable();
            LocalizationManager.Instance.onLanguageChanged -= UpdateRepairMessage;
            UIOnMapManager.Instance.Clear();
            if (selectedBuilding != null)
                Utility.SetBuildingSelected(selectedBuilding, false);
        }

        private bool AreThereDamagedBuildings()
        {
            Building[] buildings = Village.Instance.levelMap.ListMapEntitiesWithComponent<Building>();
            foreach (Building building in buildings)
            {
                if (Utility.IsRepairable(building))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// With no selection, the message either tells the player to pick a building on the map or
        /// says that none needs repair.
        /// </summary>
        public override void UpdateContent()
        {
            emptySelectionPanel.SetActive(selectedBuilding == null);
            foreach (GameObject go in nonEmptySelectionPanels)
                go.SetActive(selectedBuilding != null);

            if (selectedBuilding == null)
            {
                emptySelectionText.Key = AreThereDamagedBuildings() ? selectBuildingOnMapTextKey : noDamagedBuildingTextKey;
            }
            else
            {
                UpdateSelectedBuildingPanels();
            }
        }

        /// <summary>
        /// Only the previous building's highlight is cleared here. Passing null returns the tab to
        /// its empty state.
        /// </summary>
        public void SelectBuilding(Building building)
        {
            if (selectedBuilding != null)
                Utility.SetBuildingSelected(selectedBuilding, false);

            selectedBuilding = building;
            UpdateContent();
        }

        /// <summary>
        /// Order matters: the rows and requiredMaterialQuantities are rebuilt before
        /// UpdateRepairMessage, which reads the selectors and requiredTime.
        /// </summary>
        private void UpdateSelectedBuildingPanels()
        {
            selectedBuildingName.Key = LocalizationManager.Instance.GetKey(selectedBuilding.name, LocalizationManager.TranslationCateg.MapEntity);
            structureBar.MaxStars = selectedBuilding.maxStructure;
            structureBar.Amount = selectedBuilding.CurrentStructure;
            thermicBar.MaxStars = selectedBuilding.maxThermic;
            thermicBar.Amount = selectedBuilding.CurrentThermic;
            selectedBuildingImage.sprite = selectedBuilding.icon;
            Utility.MakeImageFitParentButNotPixelated(selectedBuildingImage);

            // Calculate required time
            float reqTimeFloat = 0;
            float[] reqMaterialQuanFloat = new float[selectedBuilding.buildingProcess.materialRequirements.Length];

            // Entry i of each damaged element's materialQuantities adds to requirement i, so both
            // arrays share the order of buildingProcess.materialRequirements. Example: damaged
            // elements needing 1.5 and 2.2 hours give 3.7, which rounds up to 4. Quantities of 0.4
            // and 0.4 of one material give 0.8, which rounds up to 1.
            foreach (BuildingElementInstance element in selectedBuilding.GetElementInstances(false))
            {
                if (element.damaged)
                {
                    reqTimeFloat += element.buildingElement.requiredTime;
                    for (int i = 0; i < reqMaterialQuanFloat.Length; i++)
                    {
                        reqMaterialQuanFloat[i] += element.buildingElement.materialQuantities[i];
                    }
                }
            }


            // displayed required materials
            requiredTime = Mathf.CeilToInt(reqTimeFloat);          
            requiredTimeBar.SetTime(requiredTime);
            VillagerSelector.Instance.SetRequiredTime(requiredTime);

            Utility.RemoveAllChildren(requiredElementNameList);
            Utility.RemoveAllChildren(requiredElementMaterialList);

            requiredMaterialQuantities = new List<int>();
            List<AvailableItemInfo> availableItemInfos;
            for (int i = 0; i < reqMaterialQuanFloat.Length; i++)
            {
                int quantity = Mathf.CeilToInt(reqMaterialQuanFloat[i]);
                // Zero quantities are still added so that list index i keeps matching requirement
                // i, but they get no rows.
                requiredMaterialQuantities.Add(quantity);
                if (quantity > 0)
                {
                    MaterialRequirement materialRequirement = selectedBuilding.buildingProcess.materialRequirements[i];
                    // A category requirement is turned into a concrete item: the material of that
                    // category that matches the building's chosen essence i. Setting referenceItem
                    // makes this lookup happen only while the flag is unset.
                    if (!materialRequirement.referenceItem)
                    {
                        materialRequirement.referenceItem = true;
                        materialRequirement.item = Database.Instance.FindMaterial(materialRequirement.category, selectedBuilding.buildingChosenEssences[i]).GetComponent<Item>();
                    }

                    // The requirement's quantity is replaced by the damage-based amount before it
                    // is used for the name and for finding available items.
                    materialRequirement.quantity = quantity;
                    RequiredElementName reqElementName = Instantiate(requiredElementNamePrefab, requiredElementNameList.transform, false);
                    reqElementName.nameText.Key = RecipeUtility.GetRequiredElementName(materialRequirement);

                    availableItemInfos = RecipeUtility.FindAvailableItems(Village.Instance.GetItemInstances(), materialRequirement);
                    RequiredMaterialSelector reqMatSelector = Instantiate(requiredElementMaterialPrefab, requiredElementMaterialList.transform, false);
                    reqMatSelector.SetData(availableItemInfos, materialRequirement.quantity, true);
                    // index holds the requirement index, which differs from the row's position
                    // when some requirements are zero.
                    reqMatSelector.index = i;
                    reqMatSelector.SelectionChangeListeners += OnMaterialSelected;

                    // Called once directly so the message reflects the initial selection.
                    OnMaterialSelected(reqMatSelector);
                }
            }

            Utility.ValidateScrollRectPosition(materialsScrollRect);


            // Message
            UpdateRepairMessage();
        }

        /// <summary>
        /// Runs when the repair animation completes. The marker is destroyed before
        /// SelectBuilding(null), which clears selectedBuilding and switches the tab back to the
        /// empty panel.
        /// </summary>
        private void OnRepairButtonAnimationEnd()
        {
            selectedBuilding.CurrentStructure = selectedBuilding.maxStructure;
            // Time is spent with no skill requirement, unlike in farming.
            VillagerSelector.Instance.SpendTime(requiredTime, null);
            if (Village.Instance.villageItemsChanged != null)
                Village.Instance.villageItemsChanged();
            Destroy(selectedBuilding.uiOnMap.gameObject);
            SelectBuilding(null);
            InteractionManager.Instance.SetAllInteractionsPermitted(true);
        }

        private void UpdateRepairMessage()
        {
            CanRepair();
        }


        /// <summary>
        /// Places the marker at the transform position of the cell at the building's positionOnMap,
        /// under UIOnMapManager so that OnDisable's Clear removes it. The reference stored on the
        /// building lets Repair set its stars and lets the end of the animation destroy it.
        /// </summary>
        private void CreateDamagedBuildingUIOnMap(Building building)
        {
            MapEntity mapEntity = building.GetComponent<MapEntity>();
            DamagedBuildingUIOnMap uiOnMap = Instantiate(
                damagedBuildingUIOnMapPrefab,
                UIOnMapManager.Instance.transform,
                false);

            // Placement
            uiOnMap.transform.localPosition = MapUtility.CellPositionToTransformPosition(Village.Instance.levelMap.GetCell(mapEntity.positionOnMap));

            // Building info
            uiOnMap.SetBuilding(building);

            building.uiOnMap = uiOnMap;
        }


        private void OnMaterialSelected(RequiredMaterialSelector selector)
        {
            UpdateRepairMessage();
        }

        /// <summary>
        /// Every check runs so that each shortfall can flicker, but the message shows the first
        /// failure, naming the first insufficient material. Example: with one short material and
        /// too little villager time, the material message is shown, and with flicker set both the
        /// rows and the time bars flash.
        /// </summary>
        private bool CanRepair(bool flicker = false)
        {
            string errorMessage = null;

            // Check materials
            RequiredMaterialSelector[] reqMatSelectors = requiredElementMaterialList.GetComponentsInChildren<RequiredMaterialSelector>();
            for (int i = 0; i < reqMatSelectors.Length; i++)
            {
                bool enoughQuantity = reqMatSelectors[i].GetSelectedFrame().IsQuantitySufficient();
                if (!enoughQuantity)
                {
                    string itemName = LocalizationManager.Instance.GetTranslation(
                        reqMatSelectors[i].GetSelectedFrame().GetItemInfo().item.name,
                        LocalizationManager.TranslationCateg.Item);

                    if (errorMessage == null)
                    {
                        errorMessage = LocalizationManager.Instance.GetTranslation("NotEnoughMaterialMessage")
                            .Replace("%itemName%", itemName);
                    }

                    // Selector i and name row i sit at the same child position, because
                    // UpdateSelectedBuildingPanels creates them in pairs, so GetChild(i) flashes
                    // the matching name.
                    if (flicker)
                    {
                        // flicker the missing material
                        reqMatSelectors[i].GetComponent<Image>().DOColor(notEnoughMaterialBackgroundColor, 0.25f)
                            .SetLoops(4, LoopType.Yoyo);

                        // flicker the requirement name
                        requiredElementNameList.transform.GetChild(i).GetComponent<RequiredElementName>()
                            .backgroundImage.DOColor(notEnoughMaterialBackgroundColor, 0.25f)
                            .SetLoops(4, LoopType.Yoyo);
                    }
                }
            }

            // Check time
            if (VillagerSelector.Instance.SelectedVillager.actionTime < requiredTime)
            {
                if (errorMessage == null)
                {
                    errorMessage = LocalizationManager.Instance.GetTranslation("NotEnoughTimeMessage");
                }

                if (flicker)
                {
                    // flicker required time bars
                    UIManager.Instance.StartImageFlickering(requiredTimeBar.image, 0.25f);
                    UIManager.Instance.StartImageFlickering(VillagerSelector.Instance.selectedVillagerPanel.villagerTimeBar.requiredTimeBarImage, 0.25f);
                }
            }

            if (errorMessage == null)
            {
                messageText.text = LocalizationManager.Instance.GetTranslation("CanRepairMessage");
                return true;
            }
            messageText.text = errorMessage;
            if (flicker)
            {
                messageText.DOColor(Color.red, 0.25f)
                    .SetLoops(4, LoopType.Yoyo);

                // Stops the bright flickers once the one-second red tween on the message has
                // finished.
                Invoke("StopImageFlickering", 1f);
            }
            return false;

        }

        void StopImageFlickering()
        {
            UIManager.Instance.StopBrightFlicker();
        }

        /// <summary>
        /// The stars on the map marker are set to full at once, ahead of the actual structure
        /// change at the end of the animation.
        /// </summary>
        public void Repair(bool flicker = false)
        {
            if (!CanRepair(flicker))
                return;

            InteractionManager.Instance.SetAllInteractionsPermitted(false);

            repairButtonAnim.StartAnim(ProgressBarAnim.DEFAULT_DURATION);
            ((selectedBuilding.uiOnMap as DamagedBuildingUIOnMap)).SetStarsValues(selectedBuilding.maxStructure, selectedBuilding.maxStructure);

            // Zero quantities are filtered out so the array lines up with the material rows.
            // Example: quantities [2, 0, 3] become [2, 3] for two rows.
            List<ConsumeItemInfo> reqItemsInfos = Utility.GetConsumeItemInfo(requiredElementMaterialList, requiredMaterialQuantities.FindAll(q => q > 0).ToArray());
            Utility.MakeReqItemsFly(selectedBuilding.GetComponent<MapEntity>(), reqItemsInfos);

        }

    }
}
