// The level scenes: what each tab shows (its content's serialized references, the prefabs it
// instantiates, its buttons wired as in the editor) and the alerts that need the tabs.
using System.Collections.Generic;
using Jalmeria;
using Jalmeria.Building;
using Jalmeria.Item;
using Jalmeria.Localization;
using Jalmeria.Map;
using Jalmeria.Recipe;
using Jalmeria.UI;
using Jalmeria.UI.Alert;
using Jalmeria.UI.Build;
using Jalmeria.UI.Craft;
using Jalmeria.UI.MapUI;
using Jalmeria.UI.Plant;
using Jalmeria.UI.Store;
using Jalmeria.UI.Tab;
using Jalmeria.UI.Tab.Content;
using Jalmeria.UI.Time;
using Jalmeria.UI.VillagerUI;
using Jalmeria.Village.Manager;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;
using Building = Jalmeria.Building.Building;

public static partial class LevelScene
{
    /// <summary>
    /// The content component of each tab, read from the tab items' content fields by the Build*Tab
    /// methods below. They are static fields so one builder can read another's result, as
    /// BuildStoreTab reads buildContent's group buttons.
    /// </summary>
    private static BuildTabContent buildContent;
    private static CraftTabContent craftContent;
    private static HarvestTabContent harvestContent;
    private static PlantTabContent plantContent;
    private static StoreTabContent storeContent;
    private static HouseTabContent houseContent;
    private static RepairTabContent repairContent;
    private static RecycleTabContent recycleContent;
    private static SelectionTabContent selectionContent;

    /// <summary>
    /// Fills every tab's content in a fixed order. The order matters: BuildStoreTab walks
    /// buildContent.buildingGroupButtons, so BuildBuildTab must run before it, or buildContent
    /// would still be null there.
    /// </summary>
    private static void BuildTabContents()
    {
        // Runs before any tab builder. The builders copy static fields such as
        // requiredElementNamePrefab, storedItemFramePrefab and itemTypeFramePrefab into their
        // contents, and each content keeps whatever reference the field holds at that moment.
        BuildSharedPrefabs();
        // The craft tab first: the build tab's indicators and the alerts read its group buttons.
        BuildCraftTab();
        BuildBuildTab();
        BuildHarvestTab();
        BuildPlantTab();
        // Must follow BuildBuildTab, because it searches the build tab's group buttons for the
        // "Storage" one.
        BuildStoreTab();
        BuildHouseTab();
        BuildRepairTab();
        BuildRecycleTab();
        BuildSelectionTab();
    }

    // ----- Craft -----

    private static void BuildCraftTab()
    {
        // The cast requires craftTab.content to hold a CraftTabContent; any other type throws
        // InvalidCastException here, before any child object is made.
        craftContent = (CraftTabContent)craftTab.content;
        GameObject go = craftContent.gameObject;
        // A plain string key; buildContent.structureAttributeName gets the same "Strength", so
        // both tabs name one attribute.
        craftContent.structureAttributeName = "Strength";
        craftContent.notEnoughMaterialBackgroundColor = NotEnoughMaterialColor;
        craftContent.producedQuantityTweenDuration = 0.5f;

        // One group button per workshop item group: the tool recipes.
        GameObject groups = MakeUI("GroupButtons", go);
        // A list, because the count comes from database.craftRecipeLists; it becomes the
        // craftGroupButtons array after the loop.
        List<CraftGroupButton> groupButtons = new List<CraftGroupButton>();
        // One button per recipe list, in the database's order. If craftRecipeLists is empty,
        // groupButtons stays empty and groupButtons[0] below throws ArgumentOutOfRangeException.
        foreach (CraftRecipeList recipeList in database.craftRecipeLists)
        {
            // The name comes from the recipe list, so a list named X gives "XButton". No click
            // action is passed here; the listener is added once the CraftGroupButton exists.
            Button button = MakeButton(recipeList.name + "Button", groups, null);
            CraftGroupButton groupButton = button.gameObject.AddComponent<CraftGroupButton>();
            button.onClick.AddListener(groupButton.Click);
            // For every recipe list, the icon, both sprites, itemGroup and the label are built
            // from toolGroup. With a group named X, the sprites are "CraftGroupX" and
            // "CraftGroupXSelected".
            groupButton.icon = MakeImage("Icon", button.gameObject, "CraftGroup" + toolGroup.name);
            groupButton.defaultIcon = Sprite("CraftGroup" + toolGroup.name);
            groupButton.selectedIcon = Sprite("CraftGroup" + toolGroup.name + "Selected");
            groupButton.craftRecipeList = recipeList;
            groupButton.itemGroup = toolGroup;
            // The label key is the ItemGroup category value joined to the group name by string
            // concatenation.
            MakeLocalizedText("Label", button.gameObject, LocalizationManager.TranslationCateg.ItemGroup + toolGroup.name);
            groupButtons.Add(groupButton);
        }
        craftContent.craftGroupButtons = groupButtons.ToArray();
        // The first button built, which belongs to the first recipe list of the database, is the
        // one the content starts on.
        craftContent.defaultGroupButton = groupButtons[0];
        // Made with an empty key, like the other name and description texts in these tabs; the
        // content keeps a reference to it through this field.
        craftContent.itemGroupTitleText = MakeLocalizedText("GroupTitle", go, "");

        craftContent.recipeListContainer = MakeUI("Recipes", go);
        // A template made with no parent, so it is not part of the tab's hierarchy. It is passed
        // through Prefab before the content receives it.
        CraftRecipeButton recipeButtonPrefab = MakeUI<CraftRecipeButton>("CraftRecipeButton", null);
        Image recipeBackground = recipeButtonPrefab.gameObject.AddComponent<Image>();
        recipeBackground.sprite = Sprite("RecipeButton");
        // The Button is added by hand rather than through MakeButton, so that its target graphic
        // is the background Image added just above.
        Button recipeButton = recipeButtonPrefab.gameObject.AddComponent<Button>();
        recipeButton.targetGraphic = recipeBackground;
        // The click calls the template's own CraftRecipeButton.Click.
        recipeButton.onClick.AddListener(recipeButtonPrefab.Click);
        recipeButtonPrefab.icon = MakeImage("Icon", recipeButtonPrefab.gameObject, "ItemIcon");
        // The stock background starts on the "InStock" sprite, which is also inStockBackground. A
        // button therefore looks in stock until it is given notInStockBackground.
        recipeButtonPrefab.quantityBackground = MakeImage("StockBackground", recipeButtonPrefab.gameObject, "InStock");
        // The stock count is a child of its background image, so it is drawn on top of it.
        recipeButtonPrefab.stockQuantityText = MakeText("Stock", recipeButtonPrefab.quantityBackground.gameObject);
        recipeButtonPrefab.inStockBackground = Sprite("InStock");
        recipeButtonPrefab.notInStockBackground = Sprite("NotInStock");
        craftContent.craftRecipeButtonPrefab = Prefab(recipeButtonPrefab);

        // The required elements, materials, strength bar and craft button are made under this
        // panel. The name, description and requirement icons just after are made under go instead.
        GameObject panel = MakeUI("SelectedRecipe", go);
        craftContent.selectedRecipePanel = panel;
        craftContent.recipeNameText = MakeText("Name", go);
        craftContent.recipeDescText = MakeLocalizedText("Description", go, "");
        craftContent.requiredTimeBar = RequiredTime(go);
        craftContent.requiredSkillIcon = RequiredSkill(go);
        craftContent.storageRequirementIcon = StorageRequirement(go);
        // The workshop icon starts on the OK sprite. okSprite and koSprite are the two states it
        // can show, and its tooltip holds a title and the workshop's icon.
        WorkshopRequirementIcon workshopIcon = MakeUI<WorkshopRequirementIcon>("WorkshopRequirement", go);
        workshopIcon.backgroundImage = MakeImage("Background", workshopIcon.gameObject, "WorkshopOK");
        workshopIcon.okSprite = Sprite("WorkshopOK");
        workshopIcon.koSprite = Sprite("WorkshopKO");
        GameObject workshopToolTip = ToolTip(workshopIcon.gameObject);
        workshopIcon.toolTipTitleText = MakeText("Title", workshopToolTip);
        workshopIcon.toolTipWorkshopIcon = MakeImage("WorkshopIcon", workshopToolTip);
        craftContent.workshopRequirementIcon = workshopIcon;

        craftContent.requiredElementNameList = MakeUI("RequiredElements", panel);
        GameObject materials;
        // ScrollList returns the scroll rect and hands back its content object through the out
        // parameter; the material selectors go into that content.
        craftContent.materialsScrollRect = ScrollList("Materials", panel, out materials);
        craftContent.requiredElementMaterialList = materials;
        // Shared templates: the plant and repair tabs get the same requiredElementNamePrefab and
        // requiredMaterialSelectorPrefab.
        craftContent.requiredElementNamePrefab = requiredElementNamePrefab;
        craftContent.requiredElementMaterialPrefab = requiredMaterialSelectorPrefab;

        // Tool recipes show a strength bar for each material; the row is also a name row, as the
        // flicker of a short material reads it.
        ToolRequiredElementBar toolBar = MakeUI<ToolRequiredElementBar>("ToolRequiredElementBar", null);
        // The bar also carries a RequiredElementName on the same object, so code that looks for a
        // name row finds one on a tool row.
        RequiredElementName toolBarName = toolBar.gameObject.AddComponent<RequiredElementName>();
        toolBarName.backgroundImage = toolBar.gameObject.AddComponent<Image>();
        toolBarName.backgroundImage.sprite = Sprite("RequiredElementRow");
        toolBarName.hoveredColor = HoveredRowColor;
        // The chained assignment gives toolBar.text and toolBarName.nameText the one same
        // localized text, so both references write to a single label.
        toolBar.text = toolBarName.nameText = MakeLocalizedText("Name", toolBar.gameObject, "");
        // Five stars for each material's strength, against ten for the whole tool's strength bar
        // below.
        toolBar.structureBar = StarBar("Strength", toolBar.gameObject, 5);
        toolBar.hoveredColor = HoveredRowColor;
        craftContent.toolRequiredElementBarPrefab = Prefab(toolBar);

        GameObject strength = MakeUI("ToolStrength", panel);
        MakeLocalizedText("Label", strength, "ToolStrength");
        // The container is kept apart from the bar so the label and the bar can be shown or hidden
        // together.
        craftContent.toolStrengthBarContainer = strength;
        craftContent.toolStrengthBar = StarBar("Bar", strength, 10);

        Button craftButton;
        // AnimatedButton returns the animation and gives the Button through the out parameter. The
        // lambda reads the static craftContent each time it runs, and it passes true to Craft.
        craftContent.craftButtonAnim = AnimatedButton("CraftButton", panel, () => craftContent.Craft(true), "CraftButton", out craftButton);
        craftContent.craftButton = craftButton;
        craftContent.messageText = Message(panel);
    }

    // ----- Build -----

    private static void BuildBuildTab()
    {
        // Same cast rule as the craft tab: buildTab.content must be a BuildTabContent.
        buildContent = (BuildTabContent)buildTab.content;
        GameObject go = buildContent.gameObject;
        buildContent.buildTool = buildTool;
        // The tool and the content point at each other, so each can reach the other at run time;
        // the harvest, plant and recycle tabs are linked the same way.
        buildTool.buildTabContent = buildContent;
        // Two cell markers, one for cells where the building fits and one for cells where it does
        // not.
        buildTool.validBuildingCellEntityPrefab = CellMarkerPrefab("ValidBuildingCell");
        buildTool.invalidBuildingCellEntityPrefab = CellMarkerPrefab("InvalidBuildingCell");
        buildContent.structureAttributeName = "Strength";
        // The thermal attribute's key, which the repair and details panels label as "Thermal".
        buildContent.thermalAttributeName = "Insulation";
        buildContent.notEnoughMaterialBackgroundColor = NotEnoughMaterialColor;
        buildContent.buildingElementSpriteAnimatorController = Asset<RuntimeAnimatorController>("BuildingElementAppear");

        GameObject groups = MakeUI("GroupButtons", go);
        List<BuildingGroupButton> groupButtons = new List<BuildingGroupButton>();
        // One button per building group, in the database's order. An empty groups list makes
        // groupButtons[0] below throw.
        foreach (BuildingGroup group in database.buildingList.groups)
        {
            Button button = MakeButton(group.name + "Button", groups, null);
            BuildingGroupButton groupButton = button.gameObject.AddComponent<BuildingGroupButton>();
            button.onClick.AddListener(groupButton.Click);
            groupButton.icon = MakeImage("Icon", button.gameObject, "BuildingGroup" + group.name);
            // The default icon is the group's own sprite, while the selected one is looked up by
            // name: a group named Storage gives "BuildingGroupStorageSelected".
            groupButton.defaultIcon = group.icon;
            groupButton.selectedIcon = Sprite("BuildingGroup" + group.name + "Selected");
            // The plain group name is stored here; BuildStoreTab looks for the value "Storage" in
            // this field.
            groupButton.buildingGroupName = group.name;
            MakeLocalizedText("Label", button.gameObject, LocalizationManager.TranslationCateg.BuildingGroup + group.name);
            groupButtons.Add(groupButton);
        }
        buildContent.buildingGroupButtons = groupButtons.ToArray();
        buildContent.defaultGroupButton = groupButtons[0];
        buildContent.buildingGroupTitleText = MakeLocalizedText("GroupTitle", go, "");

        GameObject buildings;
        buildContent.buildingListScrollRect = ScrollList("Buildings", go, out buildings);
        // Small and big buildings get separate containers inside one scroll content, each with its
        // own button template built by BuildingButtonPrefab.
        buildContent.smallBuildingListContainer = MakeUI("Small", buildings);
        buildContent.bigBuildingListContainer = MakeUI("Big", buildings);
        buildContent.smallBuildingButtonPrefab = BuildingButtonPrefab("SmallBuildingButton");
        buildContent.bigBuildingButtonPrefab = BuildingButtonPrefab("BigBuildingButton");

        // The selected building.
        buildContent.buildingNameText = MakeLocalizedText("BuildingName", go, "");
        // The localized text helper returns a component of the label's object;
        // GetComponent<Text>() takes the Text itself, which these label fields hold.
        buildContent.mainStructureLabel = MakeLocalizedText("StructureLabel", go, "Structure").GetComponent<Text>();
        buildContent.mainStructureBar = StarBar("StructureBar", go, 10);
        buildContent.mainThermalLabel = MakeLocalizedText("ThermalLabel", go, "Thermal").GetComponent<Text>();
        buildContent.mainThermalBar = StarBar("ThermalBar", go, 10);
        buildContent.requiredTimeBar = RequiredTime(go);
        buildContent.requiredSkillIcon = RequiredSkill(go);
        buildContent.buildingIndicator = BuildingIndicator(go);
        // Inactive hands back the same object, so the FadingUI is added to the hint while it is
        // still switched off.
        buildContent.rotateBuildingKeyTutorial = Inactive(MakeLocalizedText("RotateBuildingKey", go, "RotateBuildingKeyTutorial").gameObject).AddComponent<FadingUI>();

        // The sub tabs: materials (choose and start the site), time (spend time on a site), free.
        SubTabSelector subTabSelector = MakeUI<SubTabSelector>("SubTabs", go);
        GameObject subTabs = subTabSelector.gameObject;
        subTabSelector.tabTitleText = MakeLocalizedText("Title", subTabs, "");
        // An empty key, for when no sub tab is selected.
        subTabSelector.noTabTitleKey = "";
        subTabSelector.tabs = subTabs;
        buildContent.subTabSelector = subTabSelector;
        buildContent.subTabs = subTabs;
        buildContent.constructiveProcessImage = MakeImage("ProcessImage", subTabs);
        buildContent.constructiveProcessText = MakeLocalizedText("ProcessName", subTabs, "");
        buildContent.constructiveProcessDescriptionText = MakeLocalizedText("ProcessDescription", subTabs, "");

        GameObject materialsContent;
        // The materials sub tab. SubTab hands back its content object, which starts inactive, and
        // the bars, scroll list and message go inside it.
        buildContent.materialsTabItem = SubTab("MaterialsTab", subTabSelector, "BuildMaterialsTabTitle", out materialsContent);
        buildContent.requiredElementBarsList = MakeUI("RequiredElements", materialsContent);
        GameObject materials;
        buildContent.materialsScrollRect = ScrollList("Materials", materialsContent, out materials);
        buildContent.requiredElementMaterialList = materials;
        buildContent.requiredElementNamePrefab = requiredElementNamePrefab;
        buildContent.requiredElementMaterialPrefab = buildingMaterialSelectorPrefab;
        // A template row with a five-star structure bar and a five-star thermal bar for each
        // required element.
        BuildingRequiredElementBars barsPrefab = MakeUI<BuildingRequiredElementBars>("BuildingRequiredElementBars", null);
        barsPrefab.gameObject.AddComponent<Image>().sprite = Sprite("RequiredElementRow");
        barsPrefab.text = MakeLocalizedText("Name", barsPrefab.gameObject, "");
        barsPrefab.structureBar = StarBar("StructureBar", barsPrefab.gameObject, 5);
        barsPrefab.thermalBar = StarBar("ThermalBar", barsPrefab.gameObject, 5);
        barsPrefab.hoveredColor = HoveredRowColor;
        buildContent.requiredElementBarsPrefab = Prefab(barsPrefab);
        buildContent.startSiteMessage = Message(materialsContent, "StartSiteMessage");

        GameObject timeContent;
        buildContent.timeTabItem = SubTab("TimeTab", subTabSelector, "BuildTimeTabTitle", out timeContent);
        ProgressiveRequiredTimeBar timeBar = MakeUI<ProgressiveRequiredTimeBar>("TimeBar", timeContent);
        // A fixed preferred width of 400 for the layout that holds the bar.
        timeBar.gameObject.AddComponent<LayoutElement>().preferredWidth = 400;
        timeBar.spentTimeBar = MakeUI<LayoutElement>("SpentTime", timeBar.gameObject);
        timeBar.spentTimeText = MakeText("Text", timeBar.spentTimeBar.gameObject);
        timeBar.timeToSpendBackgroundImage = MakeImage("TimeToSpend", timeBar.gameObject, "TimeToSpendOK");
        timeBar.timeToSpendBgOKSprite = Sprite("TimeToSpendOK");
        timeBar.timeToSpendBgKOSprite = Sprite("TimeToSpendKO");
        timeBar.spendTimeSlider = MakeUI<Slider>("Slider", timeBar.gameObject);
        // The slider only takes integer values, so the time spent moves in whole steps.
        timeBar.spendTimeSlider.wholeNumbers = true;
        // The slider's float value is dropped, because the handler takes no argument.
        timeBar.spendTimeSlider.onValueChanged.AddListener(value => timeBar.OnTimeSliderValueChange());
        timeBar.currentReqTimeText = MakeText("CurrentTime", timeBar.timeToSpendBackgroundImage.gameObject);
        timeBar.remainingReqTimeText = MakeText("RemainingTime", timeBar.gameObject);
        buildContent.reqTimeBar = timeBar;
        // The button calls SpendTime(true) on the content held in the static field at click time.
        buildContent.spendTimeButton = MakeButton("SpendTimeButton", timeContent, () => buildContent.SpendTime(true));
        MakeLocalizedText("Label", buildContent.spendTimeButton.gameObject, "SpendTimeButton");

        GameObject freeContent;
        buildContent.freeBuildingTabItem = SubTab("FreeTab", subTabSelector, "BuildFreeTabTitle", out freeContent);
        MakeLocalizedText("Text", freeContent, "FreeBuildingText");

        // The bar over a site on the map.
        BuildingSiteUIOnMap siteUI = Make<BuildingSiteUIOnMap>("BuildingSiteUIOnMap");
        siteUI.bar = Make<UIOnMapBar>("Bar", siteUI.gameObject);
        siteUI.bar.barBg = Make<SpriteRenderer>("Background", siteUI.bar.gameObject);
        siteUI.bar.barBg.sprite = Sprite("SiteBarBackground");
        // A 60-by-8 background; the fill starts 0 wide, so the bar shows empty until the fill's
        // size is changed.
        siteUI.bar.barBg.size = new Vector2(60, 8);
        siteUI.bar.barFill = Make<SpriteRenderer>("Fill", siteUI.bar.gameObject);
        siteUI.bar.barFill.sprite = Sprite("SiteBarFill");
        siteUI.bar.barFill.size = new Vector2(0, 8);
        buildContent.buildingSiteUIOnMapPrefab = Prefab(siteUI);
    }

    /// <summary>
    /// Builds one sub tab: an item under the selector, a button that selects it, and an inactive
    /// content object that is handed back through the out parameter.
    /// </summary>
    private static SubTabItem SubTab(string name, SubTabSelector selector, string titleKey, out GameObject content)
    {
        SubTabItem item = MakeUI<SubTabItem>(name, selector.gameObject);
        item.titleKey = titleKey;
        item.closedBg = Sprite("SubTabClosed");
        item.openBg = Sprite("SubTabOpen");
        // The lambda captures this call's item, so each button selects its own sub tab rather than
        // the last one built.
        Button button = MakeButton("Button", item.gameObject, () => selector.SelectedTabItem = item);
        button.gameObject.AddComponent<SubTabItemButton>();
        MakeLocalizedText("Label", button.gameObject, titleKey);
        // The button's Image is the background that the item holds, and closedBg and openBg are
        // the two sprites set for it.
        item.bgImage = button.GetComponent<Image>();
        // The content starts inactive, so no sub tab shows its content when the tab is built.
        content = Inactive(MakeUI("Content", item.gameObject));
        item.content = content;
        return item;
    }

    /// <summary>
    /// A small badge with a text amount, three backgrounds (dwelling, warehouse, farming building)
    /// and a tooltip. It is used both on the selected building and on every building button.
    /// </summary>
    private static BuildingButtonIndicator BuildingIndicator(GameObject parent)
    {
        BuildingButtonIndicator indicator = MakeUI<BuildingButtonIndicator>("Indicator", parent);
        indicator.backgroundImage = MakeImage("Background", indicator.gameObject, "IndicatorBackground");
        indicator.indicatorText = MakeText("Amount", indicator.gameObject);
        indicator.dwellingBackground = Sprite("IndicatorDwelling");
        indicator.warehouseBackground = Sprite("IndicatorWarehouse");
        indicator.farmingBuildingBackground = Sprite("IndicatorFarmingBuilding");
        // Its own LayoutElement, which the indicator keeps so it can change how much room it takes
        // in the layout.
        indicator.layoutElement = indicator.gameObject.AddComponent<LayoutElement>();
        indicator.tooltipText = MakeText("Text", ToolTip(indicator.gameObject));
        return indicator;
    }

    /// <summary>
    /// The template for small or big building buttons; the name passed in tells the two apart.
    /// </summary>
    private static BuildingButton BuildingButtonPrefab(string name)
    {
        BuildingButton buildingButton = MakeUI<BuildingButton>(name, null);
        Image background = buildingButton.gameObject.AddComponent<Image>();
        background.sprite = Sprite("BuildingButton");
        Button button = buildingButton.gameObject.AddComponent<Button>();
        button.targetGraphic = background;
        // SpriteState is a struct, so it is filled in a local and assigned whole; setting a field
        // through button.spriteState directly would not compile.
        SpriteState state = new SpriteState();
        state.highlightedSprite = Sprite("BuildingButtonHighlighted");
        // The disabled state is given the "Selected" sprite.
        state.disabledSprite = Sprite("BuildingButtonSelected");
        button.spriteState = state;
        button.onClick.AddListener(buildingButton.Click);
        buildingButton.icon = MakeImage("Icon", buildingButton.gameObject, "BuildingIcon");
        buildingButton.indicator = BuildingIndicator(buildingButton.gameObject);
        return Prefab(buildingButton);
    }

    // ----- Harvest -----

    private static void BuildHarvestTab()
    {
        // The harvest tool and its content are linked both ways, as in the build tab.
        harvestContent = (HarvestTabContent)harvestTab.content;
        GameObject go = harvestContent.gameObject;
        harvestContent.harvestTool = harvestTool;
        harvestTool.harvestTabContent = harvestContent;

        // The panel for an empty selection and the panel for a chosen harvestable are siblings;
        // each array holds one panel.
        GameObject empty = MakeUI("NoSelection", go);
        MakeLocalizedText("Text", empty, "HarvestNoSelection");
        GameObject selected = MakeUI("Selection", go);
        harvestContent.emptySelectionGamePanels = new GameObject[] { empty };
        harvestContent.nonEmptySelectionGamePanels = new GameObject[] { selected };

        harvestContent.harvestableImage = MakeImage("Image", selected);
        harvestContent.nameText = MakeLocalizedText("Name", selected, "");
        harvestContent.descText = MakeLocalizedText("Description", selected, "");
        harvestContent.requiredTimeBar = RequiredTime(selected);
        harvestContent.requiredSkillIcon = RequiredSkill(selected);
        harvestContent.toolRequirementIcon = ToolRequirement(selected);
        harvestContent.storageRequirementIcon = StorageRequirement(selected);
        harvestContent.harvestProductsList = MakeUI("Products", selected);
        harvestContent.messageText = Message(selected);

        // The template for one product row: icon, name and quantity.
        HarvestProductPanel productPrefab = MakeUI<HarvestProductPanel>("HarvestProductPanel", null);
        productPrefab.itemIcon = MakeImage("Icon", productPrefab.gameObject, "ItemIcon");
        productPrefab.nameText = MakeLocalizedText("Name", productPrefab.gameObject, "");
        productPrefab.quantityText = MakeText("Quantity", productPrefab.gameObject);
        harvestContent.harvestProductPanelPrefab = Prefab(productPrefab);
    }

    // ----- Plant -----

    private static void BuildPlantTab()
    {
        // The plant content and plant tool are linked both ways.
        plantContent = (PlantTabContent)plantTab.content;
        GameObject go = plantContent.gameObject;
        plantContent.plantTool = plantTool;
        plantTool.plantTabContent = plantContent;
        plantContent.notEnoughMaterialBackgroundColor = NotEnoughMaterialColor;
        // When a recipe has no skill of its own, this default asks for farming at level 0.
        plantContent.defaultSkillRequirement = new SkillRequirement { skill = farming, minLevel = 0 };
        // Sizes for small and big recipe buttons: 64 and 96.
        plantContent.smallRecipeButtonSize = 64;
        plantContent.bigRecipeButtonSize = 96;

        GameObject groups = MakeUI("GroupButtons", go);
        // A single group button, for plantRecipeList, which is also set as the default group. No
        // array of group buttons is built for this tab.
        Button button = MakeButton(plantRecipeList.name + "Button", groups, null);
        PlantGroupButton groupButton = button.gameObject.AddComponent<PlantGroupButton>();
        button.onClick.AddListener(groupButton.Click);
        groupButton.icon = MakeImage("Icon", button.gameObject, "PlantGroup" + plantRecipeList.name);
        groupButton.defaultIcon = Sprite("PlantGroup" + plantRecipeList.name);
        groupButton.selectedIcon = Sprite("PlantGroup" + plantRecipeList.name + "Selected");
        groupButton.plantRecipeList = plantRecipeList;
        MakeLocalizedText("Label", button.gameObject, LocalizationManager.TranslationCateg.PlantGroup + plantRecipeList.name);
        plantContent.defaultGroupButton = groupButton;
        plantContent.plantGroupTitleText = MakeLocalizedText("GroupTitle", go, "");

        GameObject recipes;
        plantContent.recipesScrollRect = ScrollList("Recipes", go, out recipes);
        plantContent.recipeListContainer = recipes;
        // The recipe content is laid out as a grid, and the content keeps the GridLayoutGroup so
        // it can reach its settings.
        plantContent.recipeButtonsLayout = recipes.AddComponent<GridLayoutGroup>();
        PlantRecipeButton recipeButtonPrefab = MakeUI<PlantRecipeButton>("PlantRecipeButton", null);
        Image recipeBackground = recipeButtonPrefab.gameObject.AddComponent<Image>();
        recipeBackground.sprite = Sprite("RecipeButton");
        Button recipeButton = recipeButtonPrefab.gameObject.AddComponent<Button>();
        recipeButton.targetGraphic = recipeBackground;
        recipeButton.onClick.AddListener(recipeButtonPrefab.Click);
        // Plant recipe buttons use the "PlantIcon" sprite where craft recipe buttons use
        // "ItemIcon"; both use the same "RecipeButton" background.
        recipeButtonPrefab.icon = MakeImage("Icon", recipeButtonPrefab.gameObject, "PlantIcon");
        plantContent.plantRecipeButtonPrefab = Prefab(recipeButtonPrefab);

        GameObject panel = MakeUI("SelectedRecipe", go);
        plantContent.selectedRecipePanel = panel;
        plantContent.plantNameText = MakeLocalizedText("Name", go, "");
        plantContent.plantDescText = MakeLocalizedText("Description", go, "");
        plantContent.requiredTimeBar = RequiredTime(go);
        plantContent.requiredSkillIcon = RequiredSkill(go);
        plantContent.requiredElementNameList = MakeUI("RequiredElements", panel);
        // Unlike the craft and build tabs, the plant materials go into a plain container, not a
        // scroll list.
        plantContent.requiredElementMaterialList = MakeUI("Materials", panel);
        plantContent.requiredElementNamePrefab = requiredElementNamePrefab;
        plantContent.requiredElementMaterialPrefab = requiredMaterialSelectorPrefab;
        plantContent.messageText = Message(panel);
        // A hint with no field behind it; it stays in the panel as fixed text.
        MakeLocalizedText("Hint", panel, "PlantOnMapHint");
    }

    // ----- Store -----

    private static void BuildStoreTab()
    {
        // The store content keeps the tab selector and the build tab item.
        storeContent = (StoreTabContent)storeTab.content;
        GameObject go = storeContent.gameObject;
        storeContent.tabSelector = tabSelector;
        storeContent.buildTabItem = buildTab;
        // Keeps the group button whose name is "Storage". If there are several, the last one wins;
        // if there is none, the field is not touched by this loop.
        foreach (BuildingGroupButton button in buildContent.buildingGroupButtons)
        {
            if (button.buildingGroupName == "Storage")
            {
                storeContent.warehousesButton = button;
            }
        }

        // "All" first (a null group), then each item group.
        GameObject groups = MakeUI("GroupButtons", go);
        // A null entry stands for all items and comes first, followed by the four item groups in a
        // fixed order.
        ItemGroup[] itemGroups = new ItemGroup[] { null, foodGroup, materialGroup, toolGroup, seedGroup };
        foreach (ItemGroup group in itemGroups)
        {
            // The null group is named "All", so its sprites are "StoreGroupAll" and
            // "StoreGroupAllSelected"; a group named X gives "StoreGroupX".
            string name = group == null ? "All" : group.name;
            Button button = MakeButton(name + "Button", groups, null);
            StoreGroupButton groupButton = button.gameObject.AddComponent<StoreGroupButton>();
            button.onClick.AddListener(groupButton.Click);
            groupButton.icon = MakeImage("Icon", button.gameObject, "StoreGroup" + name);
            groupButton.defaultIcon = Sprite("StoreGroup" + name);
            groupButton.selectedIcon = Sprite("StoreGroup" + name + "Selected");
            groupButton.itemGroup = group;
            // The null group uses the fixed key "ItemGroupAll"; any other group uses the ItemGroup
            // category joined to its name.
            MakeLocalizedText("Label", button.gameObject, group == null ? "ItemGroupAll" : LocalizationManager.TranslationCateg.ItemGroup + name);
            // If the field starts out null, only the first pass finds it so, and the All button
            // becomes the default group.
            if (storeContent.defaultGroupButton == null)
            {
                storeContent.defaultGroupButton = groupButton;
            }
        }
        storeContent.itemGroupTitleText = MakeLocalizedText("GroupTitle", go, "");
        GameObject items;
        // The returned scroll rect is not kept here; only its content object is stored, as the
        // item container.
        ScrollList("Items", go, out items);
        storeContent.itemListContainer = items;
        // The same stored item template that the warehouse details panel gets.
        storeContent.storedItemFramePrefab = storedItemFramePrefab;

        GameObject full = MakeUI("WarehousesFull", go);
        MakeLocalizedText("Text", full, "WarehousesFullMessage");
        // The button's action is the content's StockpileShortcutClicked method, passed as a method
        // group.
        MakeLocalizedText("Label", MakeButton("BuildWarehouseButton", full, storeContent.StockpileShortcutClicked).gameObject, "BuildWarehouseButton");
        storeContent.warehousesFullPanel = full;
    }

    // ----- House -----

    private static void BuildHouseTab()
    {
        houseContent = (HouseTabContent)houseTab.content;
        GameObject go = houseContent.gameObject;

        // The list of homeless villagers and the message for when there are none are separate
        // panels, each held by its own field.
        GameObject homeless = MakeUI("HomelessVillagers", go);
        MakeLocalizedText("Title", homeless, "HomelessVillagersTitle");
        houseContent.homelessVillagersPanel = homeless;
        houseContent.homelessVillagersList = MakeUI("List", homeless);
        GameObject noHomeless = MakeUI("NoHomelessVillagers", go);
        MakeLocalizedText("Text", noHomeless, "NoHomelessVillagers");
        houseContent.noHomelessVillagersPanel = noHomeless;

        // The template for a homeless villager row, filled by VillagerPanelContent like the
        // dwelling's villager panel.
        HomelessVillagerListItem itemPrefab = MakeUI<HomelessVillagerListItem>("HomelessVillagerListItem", null);
        VillagerPanelContent(itemPrefab, false);
        itemPrefab.hoveredColor = HoveredRowColor;
        // The move buttons are created with no action and start inactive.
        itemPrefab.moveUpButton = MakeButton("MoveUpButton", itemPrefab.gameObject, null);
        itemPrefab.moveDownButton = MakeButton("MoveDownButton", itemPrefab.gameObject, null);
        Inactive(itemPrefab.moveUpButton.gameObject);
        Inactive(itemPrefab.moveDownButton.gameObject);
        houseContent.homelessVillagerListItemPrefab = Prefab(itemPrefab);

        // The beds shown over each dwelling on the map.
        DwellingVillagerSlot slotPrefab = Make<DwellingVillagerSlot>("DwellingVillagerSlot");
        slotPrefab.gameObject.AddComponent<SpriteRenderer>().sprite = Sprite("Bed");
        slotPrefab.defaultMaterial = gameConstants.defaultSpriteMaterial;
        slotPrefab.hoveredMaterial = Asset<Material>("HoveredSlot");
        slotPrefab.villagerSprite = Make<SpriteRenderer>("Villager", slotPrefab.gameObject);
        Prefab(slotPrefab);
        DwellingUIOnMap dwellingUIPrefab = Make<DwellingUIOnMap>("DwellingUIOnMap");
        dwellingUIPrefab.icon = Make<SpriteRenderer>("Icon", dwellingUIPrefab.gameObject);
        dwellingUIPrefab.icon.sprite = Sprite("DwellingIcon");
        // The map UI over a dwelling holds the slot template and spaces its items 40 apart.
        dwellingUIPrefab.dwellingVillagerSlotPrefab = slotPrefab;
        dwellingUIPrefab.spaceBetweenItems = 40;
        houseContent.dwellingUIOnMapPrefab = Prefab(dwellingUIPrefab);
    }

    // ----- Repair -----

    private static void BuildRepairTab()
    {
        // Unlike the tabs above, only the tool is told about the content; the content gets no tool
        // field here.
        repairContent = (RepairTabContent)repairTab.content;
        GameObject go = repairContent.gameObject;
        repairTool.repairTabContent = repairContent;
        // Two text keys that the content can show. The empty selection text starts on the first of
        // them, "NoDamagedBuilding".
        repairContent.noDamagedBuildingTextKey = "NoDamagedBuilding";
        repairContent.selectBuildingOnMapTextKey = "SelectDamagedBuildingOnMap";
        repairContent.notEnoughMaterialBackgroundColor = NotEnoughMaterialColor;

        GameObject empty = MakeUI("NoSelection", go);
        repairContent.emptySelectionText = MakeLocalizedText("Text", empty, "NoDamagedBuilding");
        repairContent.emptySelectionPanel = empty;
        GameObject selected = MakeUI("Selection", go);
        repairContent.nonEmptySelectionPanels = new GameObject[] { selected };

        repairContent.selectedBuildingName = MakeLocalizedText("Name", selected, "");
        repairContent.selectedBuildingImage = MakeImage("Image", selected);
        // Ten stars each for structure and thermic, the same as the details panels.
        repairContent.structureBar = StarBar("StructureBar", selected, 10);
        repairContent.thermicBar = StarBar("ThermicBar", selected, 10);
        repairContent.requiredTimeBar = RequiredTime(selected);
        repairContent.requiredElementNameList = MakeUI("RequiredElements", selected);
        GameObject materials;
        repairContent.materialsScrollRect = ScrollList("Materials", selected, out materials);
        repairContent.requiredElementMaterialList = materials;
        repairContent.requiredElementNamePrefab = requiredElementNamePrefab;
        repairContent.requiredElementMaterialPrefab = requiredMaterialSelectorPrefab;
        Button repairButton;
        // The button calls Repair(true) on the static repairContent when clicked.
        repairContent.repairButtonAnim = AnimatedButton("RepairButton", selected, () => repairContent.Repair(true), "RepairButton", out repairButton);
        repairContent.repairButton = repairButton;
        repairContent.messageText = Message(selected);

        DamagedBuildingUIOnMap damagedPrefab = Make<DamagedBuildingUIOnMap>("DamagedBuildingUIOnMap");
        damagedPrefab.barBg = Make<SpriteRenderer>("Background", damagedPrefab.gameObject);
        damagedPrefab.barBg.sprite = Sprite("DamagedBarBackground");
        damagedPrefab.container = Make("Stars", damagedPrefab.gameObject);
        // Ten stars, named Star1 to Star10 by the i + 1 below: with i = 0 the first is "Star1".
        // Each star shows either onStarSprite or offStarSprite.
        damagedPrefab.stars = new SpriteRenderer[10];
        for (int i = 0; i < damagedPrefab.stars.Length; i++)
        {
            damagedPrefab.stars[i] = Make<SpriteRenderer>("Star" + (i + 1), damagedPrefab.container);
        }
        damagedPrefab.onStarSprite = Sprite("StarOn");
        damagedPrefab.offStarSprite = Sprite("StarOff");
        repairContent.damagedBuildingUIOnMapPrefab = Prefab(damagedPrefab);
    }

    // ----- Recycle -----

    private static void BuildRecycleTab()
    {
        recycleContent = (RecycleTabContent)recycleTab.content;
        GameObject go = recycleContent.gameObject;
        recycleContent.recycleTool = recycleTool;
        recycleTool.recycleTabContent = recycleContent;

        GameObject empty = MakeUI("NoSelection", go);
        MakeLocalizedText("Text", empty, "RecycleNoSelection");
        GameObject selected = MakeUI("Selection", go);
        recycleContent.emptySelectionGamePanels = new GameObject[] { empty };
        recycleContent.nonEmptySelectionGamePanels = new GameObject[] { selected };

        recycleContent.recyclableImage = MakeImage("Image", selected);
        recycleContent.nameText = MakeLocalizedText("Name", selected, "");
        recycleContent.descText = MakeLocalizedText("Description", selected, "");
        recycleContent.requiredTimeBar = RequiredTime(selected);
        recycleContent.requiredSkillIcon = RequiredSkill(selected);
        recycleContent.toolRequirementIcon = ToolRequirement(selected);
        recycleContent.storageRequirementIcon = StorageRequirement(selected);
        GameObject products;
        recycleContent.productsScrollRect = ScrollList("Products", selected, out products);
        recycleContent.recyclingProductsList = products;
        recycleContent.messageText = Message(selected);

        RecyclingProductPanel productPrefab = MakeUI<RecyclingProductPanel>("RecyclingProductPanel", null);
        productPrefab.itemIcon = MakeImage("Icon", productPrefab.gameObject, "ItemIcon");
        productPrefab.nameText = MakeLocalizedText("Name", productPrefab.gameObject, "");
        productPrefab.quantityText = MakeText("Quantity", productPrefab.gameObject);
        recycleContent.recyclingProductPanelPrefab = Prefab(productPrefab);
    }

    // ----- Selection (details of what is clicked on the map) -----

    private static void BuildSelectionTab()
    {
        selectionContent = (SelectionTabContent)selectionTab.content;
        GameObject go = selectionContent.gameObject;

        // Inactive hands back the object, so the details component is added while the panel is
        // switched off; every details panel here starts hidden.
        selectionContent.harvestableDetails = Inactive(MakeUI("HarvestableDetails", go)).AddComponent<HarvestableDetails>();
        MakeLocalizedText("Text", selectionContent.harvestableDetails.gameObject, "HarvestableDetailsText");

        VillagerDetails villagerDetails = Inactive(MakeUI("VillagerOnMapDetails", go)).AddComponent<VillagerDetails>();
        GameObject villager = villagerDetails.gameObject;
        villagerDetails.portrait = MakeImage("Portrait", villager);
        villagerDetails.nameText = MakeLocalizedText("Name", villager, "");
        // StateIndicators builds the row of state icons under the villager.
        villagerDetails.villagerStates = StateIndicators(villager);
        villagerDetails.skillListContainer = MakeUI("Skills", villager);
        SkillDescription skillPrefab = MakeUI<SkillDescription>("SkillDescription", null);
        skillPrefab.icon = MakeImage("Icon", skillPrefab.gameObject, "SkillIcon");
        // Three level stars per skill, Star1 to Star3, all on the "LevelStar" sprite.
        skillPrefab.levelStars = new Image[3];
        for (int i = 0; i < 3; i++)
        {
            skillPrefab.levelStars[i] = MakeImage("Star" + (i + 1), skillPrefab.gameObject, "LevelStar");
        }
        skillPrefab.nameText = MakeLocalizedText("Name", skillPrefab.gameObject, "");
        skillPrefab.levelText = MakeLocalizedText("Level", skillPrefab.gameObject, "");
        skillPrefab.progressBar = MakeUI<Slider>("Progress", skillPrefab.gameObject);
        villagerDetails.skillDescriptionPrefab = Prefab(skillPrefab);
        villagerDetails.villagerTimeBar = VillagerTime(villager);
        // The villager's tool is shown in an item frame, filled by ItemFrame.
        BasicItemFrame tool = MakeUI<BasicItemFrame>("Tool", villager);
        ItemFrame(tool, true);
        villagerDetails.toolItemFrame = tool;
        selectionContent.villagerOnMapDetails = villagerDetails;

        // Each building details panel starts from BuildingDetailsPanel's shared parts; only the
        // fields of that kind are added after it.
        DwellingDetails dwellingDetails = BuildingDetailsPanel<DwellingDetails>("DwellingDetails", go);
        dwellingDetails.slotCountText = MakeText("SlotCount", dwellingDetails.gameObject);
        dwellingDetails.titleText = MakeText("Title", dwellingDetails.gameObject);
        dwellingDetails.villagerListContainer = MakeUI("Villagers", dwellingDetails.gameObject);
        // A template villager panel for each villager living in the dwelling, filled by
        // VillagerPanelContent like the house tab's row.
        VillagerPanel villagerPanelPrefab = MakeUI<VillagerPanel>("DwellingVillagerPanel", null);
        VillagerPanelContent(villagerPanelPrefab, false);
        dwellingDetails.villagerPanelPrefab = Prefab(villagerPanelPrefab);
        selectionContent.dwellingDetails = dwellingDetails;

        WarehouseDetails warehouseDetails = BuildingDetailsPanel<WarehouseDetails>("WarehouseDetails", go);
        warehouseDetails.slotCountText = MakeText("SlotCount", warehouseDetails.gameObject);
        GameObject stored;
        warehouseDetails.storedItemsScrollRect = ScrollList("StoredItems", warehouseDetails.gameObject, out stored);
        warehouseDetails.storedItemListContainer = stored;
        // The same template the store tab uses for its items.
        warehouseDetails.storedItemFramePrefab = storedItemFramePrefab;
        selectionContent.warehouseDetails = warehouseDetails;

        WorkshopDetails workshopDetails = BuildingDetailsPanel<WorkshopDetails>("WorkshopDetails", go);
        workshopDetails.itemGroupIcon = MakeImage("ItemGroupIcon", workshopDetails.gameObject);
        workshopDetails.recipeListContainer = MakeUI("Recipes", workshopDetails.gameObject);
        workshopDetails.itemTypeFramePrefab = itemTypeFramePrefab;
        selectionContent.workshopDetails = workshopDetails;

        FishingBuildingDetails fishingDetails = BuildingDetailsPanel<FishingBuildingDetails>("FishingBuildingDetails", go);
        fishingDetails.selectTimeAmountBar = SelectTime(fishingDetails.gameObject);
        // Fishing from a building asks for the fishing skill at level 0.
        fishingDetails.fishingSkillRequirement = new SkillRequirement { skill = fishing, minLevel = 0 };
        fishingDetails.storageRequirementIcon = StorageRequirement(fishingDetails.gameObject);
        // One fishing animation step lasts 0.5; the farming panel uses the same value.
        fishingDetails.fishingAnimationIterationDuration = 0.5f;
        fishingDetails.fishSound = "event:/Building/Fish";
        Button fishButton;
        // The button calls Fish(true) on the local fishingDetails, which the lambda captures.
        fishingDetails.fishButtonAnim = AnimatedButton("FishButton", fishingDetails.gameObject, () => fishingDetails.Fish(true), "FishButton", out fishButton);
        fishingDetails.messageText = Message(fishingDetails.gameObject);
        selectionContent.fishingBuildingDetails = fishingDetails;

        FarmingBuildingDetails farmingDetails = BuildingDetailsPanel<FarmingBuildingDetails>("FarmingBuildingDetails", go);
        farmingDetails.selectTimeAmountBar = SelectTime(farmingDetails.gameObject);
        farmingDetails.storageRequirementIcon = StorageRequirement(farmingDetails.gameObject);
        farmingDetails.skillRequirementIcon = RequiredSkill(farmingDetails.gameObject);
        farmingDetails.toolRequirementIcon = ToolRequirement(farmingDetails.gameObject);
        farmingDetails.animationIterationDuration = 0.5f;
        Button farmButton;
        // The farm button's animation is stored as okButtonAnim and calls Farm(true) on the
        // captured farmingDetails.
        farmingDetails.okButtonAnim = AnimatedButton("FarmButton", farmingDetails.gameObject, () => farmingDetails.Farm(true), "FarmButton", out farmButton);
        farmingDetails.messageText = Message(farmingDetails.gameObject);
        selectionContent.farmingBuildingDetails = farmingDetails;
    }

    /// <summary>
    /// The parts that every building's details panel has: image, name, description, materials,
    /// structure and thermic bars.
    /// </summary>
    private static T BuildingDetailsPanel<T>(string name, GameObject parent) where T : BuildingDetails
    {
        // The type parameter must derive from BuildingDetails, so every field set below exists on
        // T. The panel starts inactive.
        T details = Inactive(MakeUI(name, parent)).AddComponent<T>();
        GameObject go = details.gameObject;
        GameObject imageFrame = MakeUI("ImageFrame", go);
        ((RectTransform)imageFrame.transform).sizeDelta = new Vector2(200, 200);
        details.buildingImage = MakeImage("Image", imageFrame);
        details.buildingImage.gameObject.AddComponent<OptimalSizeImage>();
        details.buildingNameText = MakeLocalizedText("Name", go, "");
        details.buildingDescriptionText = MakeLocalizedText("Description", go, "");
        details.usedMaterialsLabel = MakeLocalizedText("UsedMaterialsLabel", go, "UsedMaterials").gameObject;
        details.usedMaterialsContainer = MakeUI("UsedMaterials", go);
        // The small item frame template for used materials is the same itemTypeFramePrefab used
        // elsewhere.
        details.itemTypeFrameSmallPrefab = itemTypeFramePrefab;
        details.structureLabel = MakeLocalizedText("StructureLabel", go, "Structure").gameObject;
        details.structureBar = StarBar("StructureBar", go, 10);
        details.thermicLabel = MakeLocalizedText("ThermicLabel", go, "Thermal").gameObject;
        details.thermicBar = StarBar("ThermicBar", go, 10);
        return details;
    }

    // ----- Alerts that show recipes, buildings, skills and storms -----

    private static void BuildOtherAlertPrefabs(EventReportManager manager)
    {
        // One group template, holding a group icon, shared by the new recipes alert and the new
        // buildings alert.
        GameObject groupContainer = MakeUI("GroupContainer", null);
        MakeImage("GroupIcon", groupContainer);
        Prefab(groupContainer);

        // Each alert is built by AlertPrefab, gets its list container from AlertList, and is
        // stored in its own field of the manager.
        NewCraftRecipesAlert recipes = AlertPrefab<NewCraftRecipesAlert>("NewCraftRecipesAlert");
        recipes.recipeGroupListContainer = AlertList(recipes);
        recipes.groupContainerPrefab = groupContainer;
        recipes.itemTypeFramePrefab = itemTypeFramePrefab;
        manager.newCraftRecipesAlertPrefab = Prefab(recipes);

        NewBuildingsAlert buildings = AlertPrefab<NewBuildingsAlert>("NewBuildingsAlert");
        buildings.recipeGroupListContainer = AlertList(buildings);
        buildings.groupContainerPrefab = groupContainer;
        buildings.itemTypeFramePrefab = itemTypeFramePrefab;
        manager.newBuildingsAlertPrefab = Prefab(buildings);

        // The destroyed buildings alert shows item type frames in its list but no group
        // containers.
        DestroyedBuildingsAlert destroyed = AlertPrefab<DestroyedBuildingsAlert>("DestroyedBuildingsAlert");
        destroyed.iconsContainer = AlertList(destroyed);
        destroyed.itemTypeFramePrefab = itemTypeFramePrefab;
        manager.destroyedBuildingsAlertPrefab = Prefab(destroyed);

        // The storm alert shows three texts: the storm's type, its strength and the number of
        // damaged buildings.
        StormAlert storm = AlertPrefab<StormAlert>("StormAlert");
        storm.typeText = MakeText("Type", storm.gameObject);
        storm.strengthText = MakeText("Strength", storm.gameObject);
        storm.damagedBuildingCountText = MakeText("DamagedBuildings", storm.gameObject);
        manager.stormAlertPrefab = Prefab(storm);

        SkillUpAlert skillUp = AlertPrefab<SkillUpAlert>("SkillUpAlert");
        skillUp.villagerPortrait = MakeImage("Portrait", skillUp.gameObject);
        skillUp.villagerNameText = MakeLocalizedText("VillagerName", skillUp.gameObject, "");
        // The skill icon is made on its own and then moved under the alert. SetParent with false
        // keeps its local position, rotation and scale rather than its world ones.
        SkillIcon skillIcon = SkillIconObject("SkillIcon");
        skillIcon.transform.SetParent(skillUp.transform, false);
        skillUp.skillIcon = skillIcon;
        skillUp.skillNameText = MakeLocalizedText("SkillName", skillUp.gameObject, "");
        skillUp.reachedLevelText = MakeText("ReachedLevel", skillUp.gameObject);
        manager.skillUpAlertPrefab = Prefab(skillUp);
    }
}
