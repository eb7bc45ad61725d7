// The level scenes: the tabs (TabSelector with its tab buttons, the bottom parchment holding the
// tab items, their contents and map tools) and the map tools of the village.
using System.Collections.Generic;
using Jalmeria;
using Jalmeria.Localization;
using Jalmeria.UI;
using Jalmeria.UI.MovingParchment;
using Jalmeria.UI.Tab;
using Jalmeria.UI.Tab.Content;
using Jalmeria.Village.Manager;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

public static partial class LevelScene
{
    // Map tools (under "Village/MapTools").
    private static SelectionTool selectionTool;
    private static BuildTool buildTool;
    private static CraftTool craftTool;
    private static HarvestTool harvestTool;
    private static PlantTool plantTool;
    private static HouseTool houseTool;
    private static RepairTool repairTool;
    private static RecycleTool recycleTool;
    /// <summary>
    /// topParchmentTool is read by BuildVillagerSelector and the other tools by BuildTabs, so
    /// BuildMapTools must run before BuildUI; otherwise the top parchment and the tab items receive
    /// null tools.
    /// </summary>
    private static TopMovingParchmentTool topParchmentTool;

    // Tab items and their contents.
    private static TabItem buildTab, craftTab, harvestTab, plantTab, storeTab, houseTab, repairTab, recycleTab, selectionTab;
    /// <summary>
    /// Both parents are set in BuildTabs before the first MakeTab call, which places every tab item
    /// under tabItemsParent and every bottom-roll object under bottomRollParent.
    /// </summary>
    private static GameObject tabItemsParent, bottomRollParent;

    /// <summary>
    /// Creates one component of each map tool under parent, each on its own object named after its
    /// type, and registers the selection tool with the village's map interaction manager.
    /// </summary>
    private static void BuildMapTools(GameObject parent)
    {
        selectionTool = Make<SelectionTool>("SelectionTool", parent);
        buildTool = Make<BuildTool>("BuildTool", parent);
        craftTool = Make<CraftTool>("CraftTool", parent);
        harvestTool = Make<HarvestTool>("HarvestTool", parent);
        // The harvest tool starts with an empty, non-null event array.
        harvestTool.harvestEvents = new HarvestEvent[0];
        plantTool = Make<PlantTool>("PlantTool", parent);
        houseTool = Make<HouseTool>("HouseTool", parent);
        repairTool = Make<RepairTool>("RepairTool", parent);
        recycleTool = Make<RecycleTool>("RecycleTool", parent);
        topParchmentTool = Make<TopMovingParchmentTool>("TopParchmentTool", parent);
        village.mapInteractionManager.selectionTool = selectionTool;
    }

    /// <summary>
    /// Builds the tab selector under the canvas and links it both ways with the top parchment and
    /// the villager selector, so BuildVillagerSelector must already have run; BuildUI calls them in
    /// that order.
    /// </summary>
    private static void BuildTabs()
    {
        tabSelector = MakeUI<TabSelector>("TabSelector", canvas);
        GameObject selectorObject = tabSelector.gameObject;
        // Both title keys start at NoTabTitle, the same key the title text is made with, so the
        // text and the two keys agree before anything changes them.
        tabSelector.tabTitleText = MakeLocalizedText("TabTitle", selectorObject, "NoTabTitle");
        tabSelector.noTabTitleKey = "NoTabTitle";
        tabSelector.selectedTabTitleKey = "NoTabTitle";
        tabSelector.topMovingParchment = topMovingParchment;
        topMovingParchment.tabSelector = tabSelector;
        villagerSelector.tabSelector = tabSelector;

        // tabButtons must be assigned before MakeTab, which parents each tab button under
        // tabSelector.tabButtons.
        GameObject tabButtons = MakeUI("TabButtons", selectorObject);
        tabSelector.tabButtons = tabButtons;

        bottomMovingParchment = MakeUI<BottomMovingParchment>("BottomParchment", selectorObject);
        bottomMovingParchment.gameObject.AddComponent<Image>().sprite = Sprite("BottomParchment");
        // The bottom parchment closes to a height of 0 with a deltaY of 220 and takes 0.4 s to
        // open or close; the top parchment uses a deltaY of 120 with the same duration.
        bottomMovingParchment.closedHeight = 0;
        bottomMovingParchment.deltaY = 220;
        bottomMovingParchment.openCloseDuration = 0.4f;
        bottomMovingParchment.openSound = "event:/UI/ParchmentOpen";
        bottomMovingParchment.closeSound = "event:/UI/ParchmentClose";
        bottomMovingParchment.screenManager = screenManager;
        bottomMovingParchment.tabSelector = tabSelector;
        bottomMovingParchment.tabButtons = tabButtons;
        tabSelector.bottomMovingParchment = bottomMovingParchment;

        // Tab items and bottom-roll contents live in two sibling containers under the bottom
        // parchment, and the parchment and the selector share the same tabs container.
        tabItemsParent = MakeUI("Tabs", bottomMovingParchment.gameObject);
        bottomRollParent = MakeUI("BottomRoll", bottomMovingParchment.gameObject);
        bottomMovingParchment.tabs = tabItemsParent;
        tabSelector.tabs = tabItemsParent;

        // Tab1..Tab8, in the order of the keys.
        buildTab = MakeTab<BuildTabContent>("Build", buildTool);
        craftTab = MakeTab<CraftTabContent>("Craft", craftTool);
        harvestTab = MakeTab<HarvestTabContent>("Harvest", harvestTool);
        plantTab = MakeTab<PlantTabContent>("Plant", plantTool);
        // The store tab has no tool of its own and shares the selection tool.
        storeTab = MakeTab<StoreTabContent>("Store", selectionTool);
        houseTab = MakeTab<HouseTabContent>("House", houseTool);
        repairTab = MakeTab<RepairTabContent>("Repair", repairTool);
        recycleTab = MakeTab<RecycleTabContent>("Recycle", recycleTool);
        // Only these eight items get tab buttons; the selection tab is kept out of the array and
        // stored separately in selectionTabItem.
        tabSelector.tabItems = new TabItem[] { buildTab, craftTab, harvestTab, plantTab, storeTab, houseTab, repairTab, recycleTab };
        // The selection tab opens from the map (SelectionTool), not from a tab button.
        selectionTab = MakeTab<SelectionTabContent>("Selection", selectionTool, false);
        tabSelector.selectionTabItem = selectionTab;

        // These casts hold because MakeTab adds a component of its type argument as the content,
        // e.g. BuildTabContent for buildTab.
        uiManager.buildTabContent = (BuildTabContent)buildTab.content;
        uiManager.craftTabContent = (CraftTabContent)craftTab.content;
        uiManager.houseTabContent = (HouseTabContent)houseTab.content;
        uiManager.craftTabItem = craftTab;

        // Runs last, once every tab item and its content component exist.
        BuildTabContents();
    }

    /// <summary>
    /// A tab: its button among the tab buttons (shown while no tab is open), its item in the
    /// bottom parchment (header button, icon, content and bottom roll, closed), and its map tool.
    /// </summary>
    private static TabItem MakeTab<T>(string name, AbstractMapInteractionTool tool, bool withTabButton = true) where T : TabContent
    {
        // For name "Build" this gives the object BuildTab, the title key BuildTabTitle and the
        // icon sprites TabBuild and TabBuildSelected.
        TabItem tabItem = MakeUI<TabItem>(name + "Tab", tabItemsParent);
        tabItem.titleKey = name + "TabTitle";
        tabItem.mapInteractionTool = tool;
        tabItem.closedBg = Sprite("TabClosed");
        tabItem.openBg = Sprite("TabOpen");
        tabItem.defaultIcon = Sprite("Tab" + name);
        tabItem.selectedIcon = Sprite("Tab" + name + "Selected");

        // The lambda captures this tabItem, so each header button, and the tab button below,
        // selects its own tab; tabSelector is read when the click happens.
        Button header = MakeButton("Button", tabItem.gameObject, () => tabSelector.SelectedTabItem = tabItem);
        header.gameObject.AddComponent<TabItemButton>();
        // The background Image is the one on the header button's object, and it starts on the
        // closed sprite.
        tabItem.bgImage = header.GetComponent<Image>();
        tabItem.bgImage.sprite = tabItem.closedBg;
        tabItem.icon = MakeImage("Icon", header.gameObject, "Tab" + name);

        // The content component of type T sits on a Content child of the tab item, while the
        // bottom-roll object is named after the tab and lives in the shared bottomRollParent; both
        // go through Inactive.
        tabItem.content = Inactive(MakeUI("Content", tabItem.gameObject)).AddComponent<T>();
        tabItem.bottomRollContent = Inactive(MakeUI(name, bottomRollParent));

        // Only the selection tab passes false, so it gets a header and content but no entry among
        // the tab buttons.
        if (withTabButton)
        {
            Button tabButton = MakeButton(name + "TabButton", tabSelector.tabButtons, () => tabSelector.SelectedTabItem = tabItem);
            // TabButton gets both the selector and its tab item, and the label reads the same
            // title key as the tab item.
            TabButton hover = tabButton.gameObject.AddComponent<TabButton>();
            hover.tabSelector = tabSelector;
            hover.tabItem = tabItem;
            MakeImage("Icon", tabButton.gameObject, "Tab" + name);
            MakeLocalizedText("Label", tabButton.gameObject, tabItem.titleKey);
        }
        return tabItem;
    }
}
