/*
 * Drives the build tab. It lists the unlocked buildings of the chosen group as small or big
 * buttons. It shows the chosen building's construction process, one material selector per
 * requirement and the structure/thermal bars. From it the player either places a new site or
 * spends villager time on an existing one. A button pick flows SetSelectedGroupButton →
 * SetSelectedGroup → SetSelectedBuildingButton → SetSelectedBuilding; a map pick enters through
 * SetSelectedBuildingFromMap with read-only materials. Children of requiredElementBarsList and
 * requiredElementMaterialList are paired by index, and time spent runs SpendTime then
 * SpendTimeAnimationFinish, which may end in ConstructionFinished.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Jalmeria.Building;
using Jalmeria.UI.VillagerUI;
using Jalmeria.UI.MapUI;
using Jalmeria.UI.Material;
using Jalmeria.Map.Renderer;
using Jalmeria.Recipe;
using Jalmeria.Localization;
using Jalmeria.Map;
using Jalmeria.Village.Manager;
using System.Collections.Generic;
using Jalmeria.UI.Build;
using Jalmeria.Item.Material;
using Jalmeria.UI.Craft;
using Jalmeria;
using Jalmeria.UI.Time;

namespace Jalmeria.UI.Tab.Content
{
    public class BuildTabContent : TabContent
    {
        public BuildTool buildTool;
        public LocalizedUIText buildingGroupTitleText;
        public RequiredTimeBar requiredTimeBar;
        public LocalizedUIText buildingNameText;
        public Image constructiveProcessImage;
        public BuildingStarBar mainStructureBar;
        public BuildingStarBar mainThermalBar;
        public Text mainStructureLabel;
        public Text mainThermalLabel;
        public GameObject smallBuildingListContainer;
        public GameObject bigBuildingListContainer;
        public GameObject requiredElementBarsList;
        public GameObject requiredElementMaterialList;
        public BuildingGroupButton defaultGroupButton;
        public BuildingButton smallBuildingButtonPrefab;
        public BuildingButton bigBuildingButtonPrefab;
        public BuildingRequiredElementBars requiredElementBarsPrefab;
        public RequiredElementName requiredElementNamePrefab;
        public RequiredMaterialSelector requiredElementMaterialPrefab;
        public string structureAttributeName;
        public string thermalAttributeName;
        public ProgressiveRequiredTimeBar reqTimeBar;
        public Button spendTimeButton;
        public GameObject subTabs;
        public ScrollRect buildingListScrollRect;
        public ScrollRect materialsScrollRect;
        public BuildingSiteUIOnMap buildingSiteUIOnMapPrefab;
        public SubTabSelector subTabSelector;
        public RuntimeAnimatorController buildingElementSpriteAnimatorController;
        public SubTabItem timeTabItem;
        public SubTabItem materialsTabItem;
        public SubTabItem freeBuildingTabItem;
        public LocalizedUIText constructiveProcessDescriptionText;
        public LocalizedUIText constructiveProcessText;
        public Text startSiteMessage;
        public Color notEnoughMaterialBackgroundColor;
        public BuildingGroupButton[] buildingGroupButtons;
        public FadingUI rotateBuildingKeyTutorial;
        public SkillIcon requiredSkillIcon;
        public BuildingButtonIndicator buildingIndicator;
        /// <summary>
        /// Group looked up by name in SetSelectedGroup; its buildings feed both button lists.
        /// </summary>
        BuildingGroup selectedBuildingGroup;
        /// <summary>
        /// Building shown in the detail panel, either a catalogue entry picked from a button or a
        /// placed site picked on the map; GetRequiredTime, UpdateGlobalBars and the time methods
        /// read it directly, so it must be set before they run.
        /// </summary>
        Building.Building selectedBuilding;
        BuildingGroupButton selectedGroupButton;
        BuildingButton selectedBuildingButton;
        /// <summary>
        /// Required quantity per requirement, in the same order as the material selectors; handed
        /// to Utility.GetConsumeItemInfo when a site is started.
        /// </summary>
        int[] matReqQuantities;
        /// <summary>
        /// Index of the next element to reveal; set by SpendTime and advanced by
        /// AddBuildingElementWithFadeIn.
        /// </summary>
        int currentElementCount = 0;
        int elementToAddCount = 0;
        /// <summary>
        /// True when the shown building is an existing site picked on the map: materials become
        /// read-only, the time panel becomes interactive, the start message is blank and
        /// UpdateContent re-shows this building instead of rebuilding the group list.
        /// </summary>
        bool selectedBuildingFromMap = false;
        public Building.Building SelectedBuilding
        {
            get
            {
                return selectedBuilding;
            }
        }
        /// <summary>
        /// Seeds the group selection so the first OnEnable has a group to show; the subtab listener
        /// is added here once, so it survives disable/enable cycles.
        /// </summary>
        private void Awake()
        {
            selectedGroupButton = defaultGroupButton;
            subTabSelector.tabItemSelectionListeners += OnSubTabItemSelected;
        }
        /// <summary>
        /// Each enable subscribes to language changes (undone in OnDisable), rebuilds the group
        /// list and creates a map overlay for every site whose spentBuildTime is still below
        /// requiredBuildTime.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();

            LocalizationManager.Instance.onLanguageChanged += UpdateStartSiteMessage;

            SetSelectedGroupButton(selectedGroupButton);

            Building.Building[] buildingSites = Village.Village.Instance.levelMap.ListMapEntitiesWithComponent<Building.Building>();
            foreach (var buildingSite in buildingSites)
            {
                if (buildingSite.spentBuildTime < buildingSite.requiredBuildTime)
                {
                    CreateBuildingSiteUIOnMap(buildingSite);
                }
            }
        }
        /// <summary>
        /// Keeps a map-selected site on screen; otherwise the group list is rebuilt, which
        /// reselects selectedBuilding only if it is still in that group.
        /// </summary>
        public override void UpdateContent()
        {
            if (selectedBuildingFromMap && selectedBuilding != null)
            {
                SetSelectedBuilding(selectedBuilding);
            }
            else
            {
                SetSelectedGroupButton(selectedGroupButton);
            }
        }
        protected override void OnDisable()
        {
            base.OnDisable();

            LocalizationManager.Instance.onLanguageChanged -= UpdateStartSiteMessage;
            // Overlays are cleared on disable, which is why OnEnable recreates them for unfinished
            // sites.
            UIOnMapManager.Instance.Clear();
            buildTool.RemoveGhostBuilding();
            rotateBuildingKeyTutorial.FadeOut();
        }
        /// <summary>
        /// The previous button is restored to clickable with its default icon; the new one is made
        /// non-interactable and shows its selected icon. Passing null only clears the old button
        /// and does not rebuild the list.
        /// </summary>
        public void SetSelectedGroupButton(BuildingGroupButton buildingGroupButton)
        {
            // deactivate last
            if (selectedGroupButton != null)
            {
                selectedGroupButton.GetComponent<Button>().interactable = true;
                selectedGroupButton.icon.sprite = selectedGroupButton.defaultIcon;
            }

            selectedGroupButton = buildingGroupButton;

            // activate current
            if (selectedGroupButton != null)
            {
                selectedGroupButton.GetComponent<Button>().interactable = false;
                SetSelectedGroup(selectedGroupButton.buildingGroupName, selectedGroupButton.GroupTitleKey);
                selectedGroupButton.icon.sprite = selectedGroupButton.selectedIcon;
            }
        }
        /// <summary>
        /// Rebuilds both button lists from scratch, skipping buildings the unlocks manager has not
        /// unlocked.
        /// </summary>
        void SetSelectedGroup(string buildingGroupName, string groupTitleKey)
        {
            buildingGroupTitleText.Key = groupTitleKey;
            selectedBuildingGroup = Database.Instance.buildingList.GetBuildingGroup( buildingGroupName);

            // clean up
            Utility.RemoveAllChildren(smallBuildingListContainer);
            Utility.RemoveAllChildren(bigBuildingListContainer);
            
            BuildingButton selectedButton = null;
            BuildingButton firstButton = null;
            foreach (var building in selectedBuildingGroup.buildings)
            {
                if (Village.Village.Instance.unlocksManager.IsUnlocked(building))
                {
                    BuildingButton buildingButton;
                    if (UseSmallButton(building))
                    {
                        buildingButton = Instantiate(smallBuildingButtonPrefab, smallBuildingListContainer.transform, false);
                    }
                    else
                    {
                        buildingButton = Instantiate(bigBuildingButtonPrefab, bigBuildingListContainer.transform, false);
                    }
                    buildingButton.building = building;
                    buildingButton.icon.sprite = building.icon;
                    buildingButton.indicator.SetBuilding(building);
                    if (firstButton == null)
                    {
                        firstButton = buildingButton;
                    }
                    // Remembers the button for the building already selected so the selection
                    // survives a list rebuild; if none matches, null is passed below and the
                    // detail panel is cleared.
                    if (selectedBuilding == building)
                    {
                        selectedButton = buildingButton;
                    }
                }
            }
            Utility.ValidateScrollRectPosition(buildingListScrollRect);
            SetSelectedBuildingButton(selectedButton);
        }
        /// <summary>
        /// Footprint sum decides the list: a 2x3 building sums to 5 and gets a small button, a 3x4
        /// one sums to 7 and gets a big button.
        /// </summary>
        bool UseSmallButton(Building.Building building)
        {
            return building.physicsModel.Width + building.physicsModel.Height <= 6;
        }
        /// <summary>
        /// Clears the map flag first, so SetSelectedBuilding called from here treats the building
        /// as a new placement with editable materials. A null button hides the detail widgets,
        /// deselects the building on the map, clears selectedBuilding and leaves placing mode; a
        /// button turns on placeNewSiteMode and the rotate-key tutorial.
        /// </summary>
        public void SetSelectedBuildingButton(BuildingButton buildingButton)
        {
            selectedBuildingFromMap = false;

            if (selectedBuildingButton != null)
            {
                selectedBuildingButton.SetSelected(false);
            }
            selectedBuildingButton = buildingButton;

            subTabs.SetActive(selectedBuildingButton != null);
            buildingNameText.gameObject.SetActive(selectedBuildingButton != null);
            constructiveProcessImage.gameObject.SetActive(selectedBuildingButton != null);
            mainStructureBar.gameObject.SetActive(selectedBuildingButton != null);
            mainThermalBar.gameObject.SetActive(selectedBuildingButton != null);
            mainStructureLabel.gameObject.SetActive(selectedBuildingButton != null);
            mainThermalLabel.gameObject.SetActive(selectedBuildingButton != null);
            buildingIndicator.gameObject.SetActive(selectedBuildingButton != null);
            requiredSkillIcon.gameObject.SetActive(selectedBuildingButton != null);

            if (selectedBuildingButton != null)
            {
                selectedBuildingButton.SetSelected(true);
                requiredTimeBar.gameObject.SetActive(true);
                SetSelectedBuilding(selectedBuildingButton.building);
            }
            else
            {
                if (selectedBuilding != null)
                {
                    Utility.SetBuildingSelected(selectedBuilding, false);
                }
                selectedBuilding = null;
                requiredTimeBar.gameObject.SetActive(false);
            }

            buildTool.placeNewSiteMode = selectedBuildingButton != null;

            if (buildTool.placeNewSiteMode)
            {
                rotateBuildingKeyTutorial.FadeIn();
            }
            else
            {
                rotateBuildingKeyTutorial.FadeOut();
            }

            // Element colliders stay disabled exactly while a building button is selected, i.e.
            // while placing.
            Village.Village.Instance.levelMap.DisableElementColliders = buildingButton != null;
        }
        /// <summary>
        /// Clearing the button selection also nulls selectedBuilding and leaves placing mode;
        /// subTabs is then re-shown because that call hid it. The flag must be set before
        /// SetSelectedBuilding so selectors are read-only and filled from
        /// building.buildingChosenEssences.
        /// </summary>
        public void SetSelectedBuildingFromMap(Building.Building building)
        {
            SetSelectedBuildingButton(null);
            subTabs.SetActive(building != null);

            if (building != null)
            {
                selectedBuildingFromMap = true;
                SetSelectedBuilding(building);
            }
        }
        /// <summary>
        /// Later lines dereference building without a check, so callers pass a non-null building.
        /// </summary>
        void SetSelectedBuilding(Building.Building building)
        {
            if (selectedBuilding != null)
            {
                Utility.SetBuildingSelected(selectedBuilding, false);
            }
            selectedBuilding = building;
            // Resets the skill icon to empty data before the new building is shown.
            requiredSkillIcon.SetData(null, 0f);

            if (building != null)
            {
                buildingIndicator.SetBuilding(building);
            }

            // A building with no material requirements is free and only gets the free-building
            // subtab below.
            bool isFree = BuildingUtility.GetMaterialRequirements(building).Count == 0;

            buildTool.Unplace();
            requiredTimeBar.SetTime(GetRequiredTime(), true);

            buildingNameText.Key = LocalizationManager.Instance.GetKey(building.name, LocalizationManager.TranslationCateg.MapEntity);
            constructiveProcessDescriptionText.Key = LocalizationManager.Instance.GetKey(building.buildingProcess.name, LocalizationManager.TranslationCateg.ConstProcDescription);
            constructiveProcessText.Key = LocalizationManager.Instance.GetKey(building.buildingProcess.name, LocalizationManager.TranslationCateg.ConstProcProcess);
            constructiveProcessImage.sprite = building.buildingProcess.globalImage;
            constructiveProcessImage.gameObject.SetActive(building.buildingProcess.images.Length > 0);

            // The first buildingProcess.materialRequirements.Length requirements are process parts
            // and get rows with structure/thermal bars and localized part names; the rest get
            // plain name rows. With 3 parts and 5 requirements, rows 0–2 have bars and rows 3–4
            // show names. Both lists get exactly one child per requirement in this order.
            List<MaterialRequirement> requirements = BuildingUtility.GetMaterialRequirements(building);
            matReqQuantities = new int[requirements.Count];
            bool isEditable = !selectedBuildingFromMap;
            Utility.RemoveAllChildren(requiredElementBarsList);
            Utility.RemoveAllChildren(requiredElementMaterialList);
            for (int i = 0; i < requirements.Count; i++)
            {
                MaterialRequirement matRequirement = requirements[i];
                List<AvailableItemInfo> matAvailableItems = RecipeUtility.FindAvailableItems(Village.Village.Instance.GetItemInstances(), matRequirement);

                if (i < building.buildingProcess.materialRequirements.Length)
                {
                    BuildingRequiredElementBars requiredElement = Instantiate(requiredElementBarsPrefab, requiredElementBarsList.transform, false);
                    requiredElement.text.Key = LocalizationManager.Instance.GetKey(building.buildingProcess.names[i], LocalizationManager.TranslationCateg.ConstProcPart);
                }
                else
                {
                    RequiredElementName requiredElement = Instantiate(requiredElementNamePrefab, requiredElementBarsList.transform, false);
                    requiredElement.nameText.Key = RecipeUtility.GetRequiredElementName(matRequirement);
                }

                RequiredMaterialSelector buildingMaterialSelector = Instantiate(requiredElementMaterialPrefab, requiredElementMaterialList.transform, false);
                buildingMaterialSelector.index = i;
                buildingMaterialSelector.SelectionChangeListeners += OnMaterialSelected;
                // In map mode buildingChosenEssences is indexed by i, so it needs an entry per
                // requirement; OnBuildingPlaced sizes it to the selector count.
                buildingMaterialSelector.SetData(matAvailableItems, matRequirement.quantity, isEditable, selectedBuildingFromMap ? building.buildingChosenEssences[i] : null);
                // Run once per row right away so the bars and start message match the initial
                // selection before any change event.
                OnMaterialSelected(buildingMaterialSelector);
                matReqQuantities[i] = matRequirement.quantity;
            }
            Utility.ValidateScrollRectPosition(materialsScrollRect);

            UpdateReqTimeBarData();
            // Slider starts at the villager's action time, capped at the slider maximum: with max
            // 8, a villager with 5 gives 5 and one with 12 gives 8.
            reqTimeBar.spendTimeSlider.value = Mathf.Min(reqTimeBar.spendTimeSlider.maxValue, VillagerSelector.Instance.SelectedVillager.actionTime);

            // Time can only be spent on an existing site, not on a building still being placed.
            SetTimePanelInteractable(selectedBuildingFromMap);
            // Free buildings open the free tab, map-selected sites the time tab, new placements
            // the materials tab.
            subTabSelector.SelectedTabItem = isFree ? freeBuildingTabItem : (selectedBuildingFromMap ? timeTabItem : materialsTabItem);
            freeBuildingTabItem.gameObject.SetActive(isFree);
            materialsTabItem.gameObject.SetActive(!isFree);
            timeTabItem.gameObject.SetActive(!isFree);

            UpdateGlobalBars();
            UpdateStartSiteMessage();
        }
        int GetRequiredTime()
        {
            return selectedBuilding.requiredBuildTime;
        }
        /// <summary>
        /// Finds the matching bar row through the selector's sibling index; only process-part rows
        /// have bars, so name rows just refresh totals and the message.
        /// </summary>
        void OnMaterialSelected(RequiredMaterialSelector selector)
        {
            if (selector.index < selectedBuilding.buildingProcess.materialRequirements.Length)
            {
                BuildingRequiredElementBars barObject = requiredElementBarsList.transform.GetChild(selector.transform.GetSiblingIndex()).GetComponent<BuildingRequiredElementBars>();
                barObject.structureBar.Amount = RecipeUtility.GetBarAmount(structureAttributeName, selector, selectedBuilding.buildingProcess.attributeCalculations);
                barObject.thermalBar.Amount = RecipeUtility.GetBarAmount(thermalAttributeName, selector, selectedBuilding.buildingProcess.attributeCalculations);
            }
            
            UpdateGlobalBars();
            UpdateStartSiteMessage();
        }
        /// <summary>
        /// Totals are sums over all bar rows: parts with structure 3 and 4 give a main structure of
        /// 7. Without attribute calculations the main bars and labels are hidden and their amounts
        /// left as they were.
        /// </summary>
        void UpdateGlobalBars()
        {
            bool usesAttributes = selectedBuilding.buildingProcess.attributeCalculations.Length > 0;
            if (usesAttributes)
            {
                int structure = 0;
                int thermal = 0;
                BuildingRequiredElementBars[] barParents = requiredElementBarsList.GetComponentsInChildren<BuildingRequiredElementBars>();
                foreach (var bar in barParents)
                {
                    structure += bar.structureBar.Amount;
                    thermal += bar.thermalBar.Amount;
                }

                mainStructureBar.Amount = structure;
                mainThermalBar.Amount = thermal;
            }
            mainStructureLabel.gameObject.SetActive(usesAttributes);
            mainStructureBar.gameObject.SetActive(usesAttributes);
            mainThermalLabel.gameObject.SetActive(usesAttributes);
            mainThermalBar.gameObject.SetActive(usesAttributes);
        }
        public void SelectConstructiveProcessPartIndex(int index)
        {
            // Falls back to the global image when the part has no image of its own.
            constructiveProcessImage.sprite = index < selectedBuilding.buildingProcess.images.Length ? selectedBuilding.buildingProcess.images[index] : selectedBuilding.buildingProcess.globalImage;
            // Highlights the row at the same index in both columns, relying on their matching
            // order.
            requiredElementBarsList.transform.GetChild(index).GetComponent<RequiredMaterialListLeftColumnElement>().SetSelected(true);
            requiredElementMaterialList.transform.GetChild(index).GetComponent<BuildingMaterialSelector>().SetSelected(true);
        }
        public void UnselectConstructiveProcessPartIndex(int index)
        {
            constructiveProcessImage.sprite = selectedBuilding.buildingProcess.globalImage;
            requiredElementBarsList.transform.GetChild(index).GetComponent<RequiredMaterialListLeftColumnElement>().SetSelected(false);
            requiredElementMaterialList.transform.GetChild(index).GetComponent<BuildingMaterialSelector>().SetSelected(false);
        }
        /// <summary>
        /// Only hands the chosen items and quantities to the build tool when every selector has
        /// enough.
        /// </summary>
        public void StartSite(bool flicker = false)
        {
            if (CanStartSite(flicker))
            {
                buildTool.StartSite(Utility.GetConsumeItemInfo(requiredElementMaterialList, matReqQuantities));
            }
        }
        /// <summary>
        /// The message names only the first short material, but with flicker every short row
        /// flashes. Each DOColor runs 0.25 s with 4 yoyo loops, so it goes to the colour and back
        /// twice over one second. Also called without flicker just to refresh the message text.
        /// </summary>
        bool CanStartSite(bool flicker = false)
        {
            string message = null;
            RequiredMaterialSelector[] materialSelectors = requiredElementMaterialList.GetComponentsInChildren<RequiredMaterialSelector>();
            for (int i = 0; i < materialSelectors.Length; i++)
            {
                if (!materialSelectors[i].GetSelectedFrame().IsQuantitySufficient())
                {
                    if (message == null)
                    {
                        message = LocalizationManager.Instance.GetTranslation("NotEnoughMaterialMessage").Replace("%itemName%", LocalizationManager.Instance.GetTranslation(materialSelectors[i].GetSelectedFrame().GetItemInfo().item.name, LocalizationManager.TranslationCateg.Item));
                    }

                    if (flicker)
                    {
                        materialSelectors[i].GetComponent<Image>().DOColor(notEnoughMaterialBackgroundColor, 0.25f).SetLoops(4, DG.Tweening.LoopType.Yoyo);
                        requiredElementBarsList.transform.GetChild(i).GetComponent<Image>().DOColor(notEnoughMaterialBackgroundColor, 0.25f).SetLoops(4, DG.Tweening.LoopType.Yoyo);
                    }
                }
            }

            if (message == null)
            {
                // With all materials available the message turns into the placement warning
                // instead of being cleared.
                startSiteMessage.text = LocalizationManager.Instance.GetTranslation("BuildingNotPlacedWarning");
                return true; 
            }

            startSiteMessage.text = message;
            if (flicker)
            {
                startSiteMessage.DOColor(Color.red, 0.25f).SetLoops(4, DG.Tweening.LoopType.Yoyo);
            }

            return false;
        }
        /// <summary>
        /// Records the chosen essence per selector in order, with null when the selected item has
        /// no Material component. Maximum structure and thermal come from the main bars, and the
        /// building starts at full structure.
        /// </summary>
        public void OnBuildingPlaced(Building.Building building)
        {
            RequiredMaterialSelector[] materialSelectors = requiredElementMaterialList.GetComponentsInChildren<RequiredMaterialSelector>();
            building.buildingChosenEssences = new MaterialEssence[materialSelectors.Length];
            for (int i = 0; i < building.buildingChosenEssences.Length; i++)
            {
                Jalmeria.Item.Material.Material material = materialSelectors[i].GetSelectedFrame().GetItemInfo().item.GetComponent<Jalmeria.Item.Material.Material>();
                building.buildingChosenEssences[i] = material == null ? null : material.essence;
            }
            building.maxStructure = mainStructureBar.Amount;
            building.CurrentStructure = building.maxStructure;
            building.maxThermic = mainThermalBar.Amount;

            // Zero build time finishes at once; selectedBuilding is assigned first because
            // ConstructionFinished works on the field.
            if (building.requiredBuildTime == 0)
            {
                selectedBuilding = building;
                ConstructionFinished();
            }
            else
            {
                CreateBuildingSiteUIOnMap(building);
                // Shows the new site as a map selection, which also sets selectedBuilding, so the
                // sound below uses this building in both branches.
                SetSelectedBuildingFromMap(building);
                Utility.SetBuildingSelected(building, true);
            }

            FMODUnity.RuntimeManager.PlayOneShot(selectedBuilding.buildingProcess.buildingPlacedSound);
        }
        /// <summary>
        /// Places an overlay at the map cell of the entity's positionOnMap and stores it on
        /// building.uiOnMap, where SpendTime and ConstructionFinished reach it.
        /// </summary>
        void CreateBuildingSiteUIOnMap(Building.Building building)
        {
            MapEntity mapEntity = building.GetComponent<MapEntity>();
            BuildingSiteUIOnMap buildingSiteUIOnMap = Instantiate(buildingSiteUIOnMapPrefab, UIOnMapManager.Instance.transform, false);
            buildingSiteUIOnMap.transform.localPosition = MapUtility.CellPositionToTransformPosition(Village.Village.Instance.levelMap.GetCell(mapEntity.positionOnMap));
            buildingSiteUIOnMap.SetBuilding(building);
            building.uiOnMap = buildingSiteUIOnMap;
        }
        /// <summary>
        /// Interactions stay blocked until SpendTimeAnimationFinish re-enables them.
        /// </summary>
        public void SpendTime(bool flicker)
        {
            if(CanSpendTime(flicker))
            {
                InteractionManager.Instance.SetAllInteractionsPermitted(false);

                int elapsedTime = reqTimeBar.CurrentReqTime;

                // Element counts before and after the spend: with 4 spent, 3 more,
                // GetBuiltElementCount(4) = 2 and (7) = 4, so 2 elements are added starting at
                // index 2.
                currentElementCount = selectedBuilding.GetBuiltElementCount(selectedBuilding.spentBuildTime);
                elementToAddCount = selectedBuilding.GetBuiltElementCount(selectedBuilding.spentBuildTime + elapsedTime) - currentElementCount;

                VillagerSelector.Instance.SpendTime(elapsedTime, null);
                selectedBuilding.spentBuildTime += elapsedTime;
                
                // Animation length is at least 1 and grows by one per element to add; reveals are
                // spaced one second apart.
                float disabledEffectsTime = Mathf.Max(1, elementToAddCount);
                ((BuildingSiteUIOnMap)selectedBuilding.uiOnMap).UpdateBar(true, disabledEffectsTime);
                reqTimeBar.SpendTime(disabledEffectsTime);

                if (elementToAddCount > 0)
                {
                    AddBuildingElementWithFadeIn();
                }
                FMODUnity.RuntimeManager.PlayOneShot(selectedBuilding.buildingProcess.workOnBuildingSound);
            }
        }
        /// <summary>
        /// A site still under construction only refreshes the time bar; otherwise construction is
        /// finished.
        /// </summary>
        public void SpendTimeAnimationFinish()
        {
            if (selectedBuilding.IsBeingBuilt())
            {
                UpdateReqTimeBarData();
            }
            else
            {
                ConstructionFinished();
            }

            InteractionManager.Instance.SetAllInteractionsPermitted(true);
        }
        /// <summary>
        /// Removes the site overlay if present and reports completion to the village. Sites that
        /// needed time return to an empty selection; zero-time buildings re-apply the current
        /// button, so placing mode and the panel reset for that building type.
        /// </summary>
        void ConstructionFinished()
        {
            Utility.SetBuildingSelected(selectedBuilding, false);
            if (selectedBuilding.uiOnMap != null)
            {
                Destroy(selectedBuilding.uiOnMap.gameObject);
            }
            Village.Village.Instance.BuildingConstructionFinished(selectedBuilding);
            if (selectedBuilding.requiredBuildTime > 0)
            {
                SetSelectedBuildingButton(null);
            }
            else
            {
                SetSelectedBuildingButton(selectedBuildingButton);
            }
        }
        void AddBuildingElementWithFadeIn()
        {
            // Reveals elements one at a time from currentElementCount, activating each and adding
            // its sprites to the map renderer.
            BuildingElementInstance elementInstance = selectedBuilding.GetElementInstances(true)[currentElementCount];
            elementInstance.gameObject.SetActive(true);
            selectedBuilding.GetComponent<BuildingRenderer>().AddElementSprites(elementInstance, Village.Village.Instance.levelMap);
            currentElementCount++;
            elementToAddCount--;

            if (elementToAddCount > 0)
            {
                // Invoked by method name, so renaming this method breaks the repeat; stops once
                // elementToAddCount reaches 0.
                Invoke("AddBuildingElementWithFadeIn", 1);
            }
        }
        /// <summary>
        /// A zero request fails silently. If the villager lacks the requested time, both time bars
        /// flash and StopImageFlickering ends them after one second through a name-based Invoke.
        /// </summary>
        bool CanSpendTime(bool flicker = false)
        {
            if (reqTimeBar.CurrentReqTime == 0)
            {
                return false;
            }

            if (VillagerSelector.Instance.SelectedVillager.actionTime < reqTimeBar.CurrentReqTime)
            {
                if (flicker)
                {
                    UIManager.Instance.StartImageFlickering(reqTimeBar.timeToSpendBackgroundImage, 0.25f);
                    UIManager.Instance.StartImageFlickering(VillagerSelector.Instance.selectedVillagerPanel.villagerTimeBar.requiredTimeBarImage, 0.25f);
                    Invoke("StopImageFlickering", 1);
                }
                return false;
            }
            return true;
        }
        void StopImageFlickering()
        {
            UIManager.Instance.StopBrightFlicker();
        }
        void SetTimePanelInteractable(bool interactable)
        {
            reqTimeBar.Interactable = interactable;
            spendTimeButton.interactable = interactable;
        }
        void InstantiateBuildingSiteUIONMap(Building.Building building)
        {

        }
        /// <summary>
        /// The villager panel shows the request only while the time tab is selected, and 0
        /// otherwise.
        /// </summary>
        void OnSubTabItemSelected(SubTabItem selectedItem)
        {
            VillagerSelector.Instance.SetRequiredTime(selectedItem == timeTabItem ? reqTimeBar.CurrentReqTime : 0);
        }
        /// <summary>
        /// Map-selected sites show no start message; otherwise CanStartSite without flicker
        /// rewrites it.
        /// </summary>
        public void UpdateStartSiteMessage()
        {
            if (selectedBuildingFromMap)
            {
                startSiteMessage.text = string.Empty;
            }
            else
            {
                CanStartSite();
            }
        }
        void UpdateReqTimeBarData()
        {
            reqTimeBar.SetData(selectedBuilding.requiredBuildTime, selectedBuilding.spentBuildTime);
        }
        public void TryStartSite()
        {
            StartSite(true);
        }
        /// <summary>
        /// Matches by group name and returns null when no button has that name.
        /// </summary>
        public BuildingGroupButton GetBuildingGroupButton(BuildingGroup buildingGroup)
        {
            foreach(var button in buildingGroupButtons)
            {
                if (button.buildingGroupName == buildingGroup.name)
                {
                    return button;
                }
            }
            return null;
        }
    }
}
