// The level scenes: the UI under "Canvas" (villager selector and list, calendar with the end-turn
// button, food rationing, tabs, alerts, dialogs, game over, tooltips, drag layer, interaction
// blocker) and the prefabs it instantiates (villager panels, skill icons, tool frames, alerts).
using System.Collections.Generic;
using Jalmeria;
using Jalmeria.Localization;
using Jalmeria.UI;
using Jalmeria.UI.Alert;
using Jalmeria.UI.Dialog;
using Jalmeria.UI.MovingParchment;
using Jalmeria.UI.Tab;
using Jalmeria.UI.VillagerUI;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

public static partial class LevelScene
{
    /// <summary>
    /// These statics are shared between the Build methods of this partial class: each is set by one
    /// method and read by later ones, which is why BuildUI calls them in a fixed order.
    /// </summary>
    private static UIManager uiManager;
    private static TabSelector tabSelector;
    private static VillagerSelector villagerSelector;
    private static TopMovingParchment topMovingParchment;
    private static BottomMovingParchment bottomMovingParchment;
    private static TurnComponent turnComponent;
    private static EndTurnButton endTurnButton;
    /// <summary>
    /// Set by BuildInteractionBlocker and handed to the UIManager at the end of BuildUI.
    /// </summary>
    private static InteractionBlocker defaultInteractionBlocker;
    private static GameObject alerts;
    private static InfoDialog infoDialog;
    private static VillagerDialogPanel villagerDialogPanel;

    // Prefabs of the villager UI.
    private static SkillIcon skillIconPrefab;
    private static VillagerSeeOtherSkillsIcon seeOtherSkillsIconPrefab;
    private static VillagerListItem villagerListItemPrefab;
    private static UnequippedToolItemFrame unequippedToolFramePrefab;

    /// <summary>
    /// Builds the whole canvas. The villager prefabs must exist before the villager selector, the
    /// selector and top parchment before BuildTabs, and the top bar, calendar, food rationing and
    /// tab selector before BuildGameOver. Objects made later are later siblings under the canvas,
    /// so Unity draws them on top, which is why the tooltip and drag layers come last.
    /// </summary>
    private static void BuildUI()
    {
        canvas = Make("Canvas");
        canvas.AddComponent<RectTransform>();
        canvas.AddComponent<Canvas>();
        // ScaleWithScreenSize makes the UI scale with the screen resolution instead of keeping a
        // constant pixel size.
        canvas.AddComponent<CanvasScaler>().uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
        GraphicRaycaster raycaster = canvas.AddComponent<GraphicRaycaster>();
        // The canvas raycaster is the only UI raycaster the interaction manager gets; the map
        // raycaster comes from the main camera, and GetComponent gives null there if the camera
        // has no MapRaycaster.
        interactionManager.uiRaycasters = new GraphicRaycaster[] { raycaster };
        interactionManager.mapRaycaster = mainCamera.GetComponent<MapRaycaster>();

        uiManager = canvas.AddComponent<UIManager>();
        // The default cursor is a new blank 32x32 texture.
        uiManager.defaultCursor = new Texture2D(32, 32);
        uiManager.defaultCursor.name = "DefaultCursor";
        uiManager.defaultSpriteMaterial = gameConstants.defaultSpriteMaterial;
        uiManager.brightFlickerMaterial = Asset<Material>("BrightFlicker");
        uiManager.alertFlickerMaterial = Asset<Material>("AlertFlicker");
        uiManager.flickerMaxValue = 1.5f;

        BuildVillagerUIPrefabs();
        BuildVillagerSelector();
        BuildCalendar();
        BuildFoodRationing();
        BuildTabs();
        BuildMenuButton();
        BuildAlerts();
        BuildGameOver();
        // Over the HUD: the blocker, then the panels that hold it (above it), then the dialogs.
        BuildInteractionBlocker();
        BuildMenus();
        BuildDialogs();

        // Created after the dialogs, so tooltips draw over them.
        ToolTipLayer toolTipLayer = MakeUI<ToolTipLayer>("ToolTipLayer", canvas);
        DragAndDropManager dragAndDropManager = MakeUI<DragAndDropManager>("DraggedObjects", canvas);
        // The drag layer is the manager's own transform, made after the tooltip layer and so drawn
        // above it.
        dragAndDropManager.draggedObjectsLayer = dragAndDropManager.transform;

        // The FPS counter goes through Inactive; its Text is on the same object, and the UIManager
        // keeps a reference to the counter.
        GameObject fps = Inactive(MakeUI("FPSCount", canvas));
        FPSCount fpsCount = fps.AddComponent<FPSCount>();
        fpsCount.text = fps.AddComponent<Text>();
        uiManager.fpsCount = fpsCount;

        // The village and the UIManager get their references only now, after every part they point
        // to exists.
        village.villagerSelector = villagerSelector;
        village.topMovingParchment = topMovingParchment;
        village.bottomMovingParchment = bottomMovingParchment;
        village.tabSelector = tabSelector;
        village.endTurnButton = endTurnButton;
        uiManager.tabSelector = tabSelector;
        uiManager.defaultInteractionBlocker = defaultInteractionBlocker;
    }

    // ----- Villager UI prefabs -----

    private static GameObject ToolTip(GameObject owner, string name = "ToolTip")
    {
        // Makes the tooltip as an Image child of owner on the ToolTipBackground sprite, passed
        // through Inactive, and adds a ToolTipDisplayer to owner pointing at it; each call adds
        // another displayer to owner.
        GameObject toolTip = Inactive(MakeImage(name, owner, "ToolTipBackground").gameObject);
        owner.AddComponent<ToolTipDisplayer>().toolTipContent = toolTip;
        return toolTip;
    }

    private static void BuildVillagerUIPrefabs()
    {
        // The skill icon prefab is made first because the see-other-skills icon and every villager
        // skill list refer to it.
        skillIconPrefab = Prefab(SkillIconObject("SkillIcon"));

        // Prefab objects are made with a null parent, so they stay outside the canvas.
        seeOtherSkillsIconPrefab = MakeUI<VillagerSeeOtherSkillsIcon>("SeeOtherSkillsIcon", null);
        MakeImage("Icon", seeOtherSkillsIconPrefab.gameObject, "SeeOtherSkills");
        seeOtherSkillsIconPrefab.skillIconPrefab = skillIconPrefab;
        seeOtherSkillsIconPrefab.tooltip = ToolTip(seeOtherSkillsIconPrefab.gameObject);
        Prefab(seeOtherSkillsIconPrefab);

        unequippedToolFramePrefab = MakeUI<UnequippedToolItemFrame>("UnequippedToolFrame", null);
        // The unequipped tool frame gets the item tooltip and an extra health text.
        ItemFrame(unequippedToolFramePrefab, true);
        unequippedToolFramePrefab.toolHealthText = MakeText("ToolHealth", unequippedToolFramePrefab.gameObject);
        Prefab(unequippedToolFramePrefab);

        villagerListItemPrefab = MakeUI<VillagerListItem>("VillagerListItem", null);
        // List rows are built as unselected panels with toolDroppable set, so they use the
        // portrait, get the droppable tool slot and get no time-bar tooltip.
        VillagerPanelContent(villagerListItemPrefab, false, true);
        villagerListItemPrefab.hoveredColor = new Color(1f, 0.9f, 0.6f, 1f);
        // MakeButton gets no callback; the click is wired below through PersistentCall.Add with
        // the method name MoveInList and the argument -1 for up and 1 for down.
        villagerListItemPrefab.moveUpButton = MakeButton("MoveUpButton", villagerListItemPrefab.gameObject, null);
        villagerListItemPrefab.moveUpButton.onClick.AddListener(PersistentCall.Add(villagerListItemPrefab.moveUpButton.gameObject, villagerListItemPrefab, "MoveInList", -1));
        villagerListItemPrefab.moveDownButton = MakeButton("MoveDownButton", villagerListItemPrefab.gameObject, null);
        villagerListItemPrefab.moveDownButton.onClick.AddListener(PersistentCall.Add(villagerListItemPrefab.moveDownButton.gameObject, villagerListItemPrefab, "MoveInList", 1));
        Prefab(villagerListItemPrefab);
    }

    /// <summary>
    /// A skill icon: the icon, three level stars, and a tooltip with the name, level and progress.
    /// </summary>
    private static SkillIcon SkillIconObject(string name)
    {
        // Built with no parent; BuildVillagerUIPrefabs turns the result into a prefab.
        SkillIcon skillIcon = MakeUI<SkillIcon>(name, null);
        GameObject go = skillIcon.gameObject;
        skillIcon.icon = MakeImage("Icon", go, "SkillIcon");
        // Exactly three stars, named Star1 to Star3, all on the LevelStar sprite.
        skillIcon.levelStars = new Image[3];
        for (int i = 0; i < 3; i++)
        {
            skillIcon.levelStars[i] = MakeImage("Star" + (i + 1), go, "LevelStar");
        }
        skillIcon.noSkillIcon = Sprite("NoSkill");
        GameObject toolTip = ToolTip(go);
        // The name uses a localized text with an empty key, and the field keeps its Text
        // component.
        skillIcon.toolTipNameText = MakeLocalizedText("Name", toolTip, "").GetComponent<Text>();
        skillIcon.toolTipLevelText = MakeText("Level", toolTip);
        skillIcon.toolTipProgressText = MakeText("Progress", toolTip);
        skillIcon.toolTipProgressBar = MakeUI<Slider>("ProgressBar", toolTip);
        // Both tooltip object lists start empty, not null.
        skillIcon.skillNullTooltipObjects = new GameObject[0];
        skillIcon.skillNotNullTooltipObjects = new GameObject[0];
        return skillIcon;
    }

    /// <summary>
    /// The parts of an item frame: background, icon, and a tooltip with the item's name and
    /// description when withToolTip.
    /// </summary>
    private static void ItemFrame(BasicItemFrame frame, bool withToolTip)
    {
        GameObject go = frame.gameObject;
        frame.backgroundImage = go.AddComponent<Image>();
        frame.backgroundImage.sprite = Sprite("ItemFrame");
        frame.itemIcon = MakeImage("ItemIcon", go, "ItemIcon");
        if (withToolTip)
        {
            GameObject toolTip = ToolTip(go);
            frame.toolTipItemNameText = MakeLocalizedText("Name", toolTip, "");
            frame.toolTipItemDescText = MakeLocalizedText("Description", toolTip, "");
        }
        // Only frames that are a DraggableItemFrame get the default and hovered backgrounds; for
        // the others the cast gives null and this step is skipped.
        DraggableItemFrame draggable = frame as DraggableItemFrame;
        if (draggable != null)
        {
            draggable.defaultBackground = Sprite("ItemFrame");
            draggable.hoveredBackground = Sprite("ItemFrameHovered");
        }
    }

    /// <summary>
    /// Each indicator is 60 high, with a fill sprite named after it plus Fill (Health gives
    /// HealthFill) and a tooltip text whose language key is toolTipKey.
    /// </summary>
    private static VillagerStateIndicator StateIndicator(string name, GameObject parent, string toolTipKey)
    {
        VillagerStateIndicator indicator = MakeUI<VillagerStateIndicator>(name, parent);
        indicator.height = 60;
        indicator.fillImage = MakeImage("Fill", indicator.gameObject, name + "Fill");
        indicator.toolTipText = MakeText("Text", ToolTip(indicator.gameObject));
        indicator.toolTipTextLangKey = toolTipKey;
        return indicator;
    }

    /// <summary>
    /// A villager's health, feed and rest indicators.
    /// </summary>
    private static VillagerStates StateIndicators(GameObject parent)
    {
        VillagerStates states = MakeUI<VillagerStates>("States", parent);
        states.healthIndicator = StateIndicator("Health", states.gameObject, "HealthTooltip");
        states.feedIndicator = StateIndicator("Feed", states.gameObject, "FeedTooltip");
        states.restIndicator = StateIndicator("Rest", states.gameObject, "RestTooltip");
        return states;
    }

    /// <summary>
    /// A villager's time bar: the time produced this turn, what remains and what an action needs.
    /// </summary>
    private static VillagerTimeBar VillagerTime(GameObject parent)
    {
        VillagerTimeBar timeBar = MakeUI<VillagerTimeBar>("TimeBar", parent);
        // A LayoutElement asks for a preferred width of 300 so a layout group can size the bar.
        timeBar.gameObject.AddComponent<LayoutElement>().preferredWidth = 300;
        timeBar.grayBarImage = MakeImage("ProducedTime", timeBar.gameObject, "TimeBarGray");
        timeBar.remainingTimeBarImage = MakeImage("RemainingTime", timeBar.gameObject, "TimeBarRemaining");
        // The required-time bar starts on the OK sprite, which is also stored as
        // requiredTimeBarOKSprite beside the KO one.
        timeBar.requiredTimeBarImage = MakeImage("RequiredTime", timeBar.gameObject, "TimeBarRequiredOK");
        timeBar.requiredTimeBarOKSprite = Sprite("TimeBarRequiredOK");
        timeBar.requiredTimeBarKOSprite = Sprite("TimeBarRequiredKO");
        timeBar.remainingTimeBarText = MakeText("RemainingTimeText", timeBar.gameObject);
        // The required-time text is a child of the required-time bar image, not of the bar root.
        timeBar.requiredTimeBarText = MakeText("RequiredTimeText", timeBar.requiredTimeBarImage.gameObject);
        return timeBar;
    }

    /// <summary>
    /// The parts of a villager panel (portrait, name, states, skills, time bar, tool); the
    /// selected villager's panel has the time bar's tooltip; it and the rows of the villager list
    /// (toolDroppable) have a tool slot that takes drops.
    /// </summary>
    private static void VillagerPanelContent(VillagerPanel panel, bool selected, bool toolDroppable = false)
    {
        GameObject go = panel.gameObject;
        // An Image is added only if the panel's object has none yet, so a panel that already has a
        // background keeps it.
        if (go.GetComponent<Image>() == null)
        {
            go.AddComponent<Image>().sprite = Sprite("VillagerPanel");
        }
        // usePortrait is the opposite of selected: list rows use the portrait, the selected
        // villager's panel does not.
        panel.usePortrait = !selected;
        panel.portrait = MakeImage("Portrait", go);
        panel.nameText = MakeText("Name", go);

        panel.villagerStates = StateIndicators(go);

        VillagerSkillList skills = MakeUI<VillagerSkillList>("Skills", go);
        skills.skillIconPrefab = skillIconPrefab;
        skills.seeOtherSkillsIconPrefab = seeOtherSkillsIconPrefab;
        panel.villagerSkillList = skills;

        VillagerTimeBar timeBar = VillagerTime(go);
        // Only the selected villager's time bar gets the tooltip with produced, available and
        // required time.
        if (selected)
        {
            GameObject toolTip = ToolTip(timeBar.gameObject);
            timeBar.turnProducedTimeTooltipText = MakeText("TurnProducedTime", toolTip);
            timeBar.availableTimeTooltipText = MakeText("AvailableTime", toolTip);
            timeBar.requiredTimeTooltipText = MakeText("RequiredTime", toolTip);
        }
        panel.villagerTimeBar = timeBar;

        // The selected panel and droppable rows get an EquippedToolDroppable with eight
        // backgrounds (with or without a tool, normal or hovered, each in a normal and a KO form);
        // any other panel gets a plain frame without tooltip.
        if (selected || toolDroppable)
        {
            EquippedToolDroppable tool = MakeUI<EquippedToolDroppable>("Tool", go);
            ItemFrame(tool, true);
            tool.noToolBackground = Sprite("NoTool");
            tool.toolBackground = Sprite("Tool");
            tool.noToolHoveredBackground = Sprite("NoToolHovered");
            tool.toolHoveredBackground = Sprite("ToolHovered");
            tool.noToolBackgroundKO = Sprite("NoToolKO");
            tool.toolBackgroundKO = Sprite("ToolKO");
            tool.noToolHoveredBackgroundKO = Sprite("NoToolHoveredKO");
            tool.toolHoveredBackgroundKO = Sprite("ToolHoveredKO");
            // The health text is made under the panel, then moved under the tool slot; SetParent
            // with false keeps its local position rather than its world position.
            tool.toolHealthText = MakeText("ToolHealth", go);
            tool.toolHealthText.transform.SetParent(tool.transform, false);
            panel.toolItemFrame = tool;
        }
        else
        {
            BasicItemFrame tool = MakeUI<BasicItemFrame>("Tool", go);
            ItemFrame(tool, false);
            panel.toolItemFrame = tool;
        }
    }

    // ----- Villager selector and list (top) -----

    private static void BuildVillagerSelector()
    {
        // BuildGameOver finds this object by the name TopBar, so the name must stay.
        GameObject topBar = MakeUI("TopBar", canvas);

        villagerSelector = MakeUI<VillagerSelector>("VillagerSelector", topBar);
        villagerSelector.gameObject.AddComponent<Image>().sprite = Sprite("VillagerSelector");
        villagerSelector.hoveredColor = new Color(1f, 0.9f, 0.6f, 1f);
        // The selected villager's panel is built with selected true.
        VillagerPanel selectedPanel = MakeUI<VillagerPanel>("SelectedVillager", villagerSelector.gameObject);
        VillagerPanelContent(selectedPanel, true);
        villagerSelector.selectedVillagerPanel = selectedPanel;
        villagerSelector.villagerListItemPrefab = villagerListItemPrefab;
        villagerSelector.unequippedToolFrame = unequippedToolFramePrefab;

        // The parchment that slides down over the map with the villager list and the tools in
        // stock.
        topMovingParchment = MakeUI<TopMovingParchment>("TopParchment", canvas);
        topMovingParchment.gameObject.AddComponent<Image>().sprite = Sprite("TopParchment");
        topMovingParchment.deltaY = 120;
        topMovingParchment.openCloseDuration = 0.4f;
        topMovingParchment.openSound = "event:/UI/ParchmentOpen";
        topMovingParchment.closeSound = "event:/UI/ParchmentClose";
        topMovingParchment.screenManager = screenManager;
        topMovingParchment.mapTool = topParchmentTool;

        // The villager list goes through Inactive under the top parchment, with a scroll view for
        // the villagers and a separate ScrollRect for the unequipped tools.
        GameObject list = Inactive(MakeUI("VillagerList", topMovingParchment.gameObject));
        GameObject listContent = MakeUI("Content", list);
        listContent.AddComponent<JalmeriaScrollView>();
        GameObject tools = MakeUI("UnequippedTools", list);
        ScrollRect toolScroll = tools.AddComponent<ScrollRect>();
        GameObject toolContent = MakeUI("Content", tools);
        villagerSelector.villagerList = list;
        villagerSelector.villagerListContent = listContent;
        villagerSelector.unequippedToolList = toolContent;
        villagerSelector.unequippedToolScrollRect = toolScroll;
        villagerSelector.topMovingParchment = topMovingParchment;
    }

    // ----- Calendar with the end-turn button, food rationing -----

    private static void BuildCalendar()
    {
        // The calendar's wheels and moon are images with no sprite given here.
        turnComponent = MakeUI<TurnComponent>("Calendar", canvas);
        GameObject calendar = turnComponent.gameObject;
        turnComponent.bigWheel = MakeImage("BigWheel", calendar);
        turnComponent.smallWheel = MakeImage("SmallWheel", calendar);
        turnComponent.moon = MakeImage("Moon", calendar);
        GameObject turnCount = MakeUI("TurnCount", calendar);
        MakeLocalizedText("Label", turnCount, "TurnLabel");
        // The turn count text starts at 1.
        turnComponent.turnCountText = MakeText("Value", turnCount, "1");

        // The button is made without a callback because TryEndTurn belongs to the EndTurnButton
        // component added to it next.
        Button button = MakeButton("EndTurnButton", calendar, null);
        endTurnButton = button.gameObject.AddComponent<EndTurnButton>();
        button.onClick.AddListener(endTurnButton.TryEndTurn);
        endTurnButton.bgWithLight = MakeImage("Light", button.gameObject, "EndTurnLight");
        // The light starts fully transparent.
        endTurnButton.bgWithLight.color = new Color(1, 1, 1, 0);
        MakeLocalizedText("ToolTipText", ToolTip(button.gameObject), "EndTurnTooltip");
        turnComponent.button = button;
        // The night lasts 5 s and the new turn comes at 4.75 s; a storm starts 1 s into the
        // night and slows the night down while it blows, so its damage is counted in the morning
        // (a stormy night lasts about 15 s to 25 s).
        turnComponent.nightDuration = 5f;
        // The new turn comes 0.25 s before the 5 s night ends.
        turnComponent.timeBeforeNextTurn = 4.75f;
        turnComponent.stormStartTime = 1f;
    }

    private static void BuildFoodRationing()
    {
        // BuildGameOver finds this object by the name FoodRationing, so the name must stay.
        FoodRationingSlider rationing = MakeUI<FoodRationingSlider>("FoodRationing", canvas);
        MakeLocalizedText("Label", rationing.gameObject, "FoodRationing");
        Slider slider = MakeUI<Slider>("Slider", rationing.gameObject);
        slider.wholeNumbers = true;
        slider.minValue = 0;
        // The ration indexes the feed tables of GameConstants.
        slider.maxValue = gameConstants.feedTimeProductionPercentages.Length - 1;
        // The listener ignores the value passed in and only calls OnValueChanged; the component
        // reaches the slider through the field set just after.
        slider.onValueChanged.AddListener(value => rationing.OnValueChanged());
        rationing.slider = slider;
        rationing.quantityText = MakeText("Quantity", rationing.gameObject);
    }

    // ----- Alerts -----

    private static T AlertPrefab<T>(string name) where T : AbstractAlert
    {
        // Alert prefabs have no parent; the background sprite has the alert's name, e.g.
        // NewcomersAlert, and a click anywhere on the alert calls its Click.
        T alert = MakeUI<T>(name, null);
        GameObject go = alert.gameObject;
        go.AddComponent<Image>().sprite = Sprite(name);
        Button button = go.AddComponent<Button>();
        button.onClick.AddListener(alert.Click);
        alert.quantityBackground = MakeImage("QuantityBackground", go);
        // The quantity text sits on the quantity background.
        alert.quantityText = MakeText("Quantity", alert.quantityBackground.gameObject);
        return alert;
    }

    /// <summary>
    /// A villager's line in an alert: the portrait first (the alerts take the first Image) and the
    /// name (a LocalizedUIText).
    /// </summary>
    private static GameObject VillagerInfoPrefab()
    {
        GameObject info = MakeUI("VillagerInfo", null);
        MakeImage("Portrait", info);
        MakeLocalizedText("Name", info, "");
        return Prefab(info);
    }

    private static GameObject AlertList(AbstractAlert alert, string name = "List")
    {
        // The list container is a child named List on the alert itself.
        return MakeUI(name, alert.gameObject);
    }

    private static void BuildAlerts()
    {
        // The alert container sits under the canvas before the game over screen and the dialogs,
        // so those draw over it.
        alerts = MakeUI("Alerts", canvas);
        EventReportManager_(alerts);
    }

    private static void EventReportManager_(GameObject container)
    {
        // Fills the village's event report manager with the container and the alert prefabs.
        Jalmeria.Village.Manager.EventReportManager manager = village.eventReportManager;
        manager.alertContainer = container;
        // One villager info prefab is shared by the newcomers and dead villagers alerts.
        GameObject villagerInfo = VillagerInfoPrefab();

        NewcomersAlert newcomers = AlertPrefab<NewcomersAlert>("NewcomersAlert");
        newcomers.villagerListContainer = AlertList(newcomers);
        newcomers.villagerInfoPrefab = villagerInfo;
        manager.newcomersAlertPrefab = Prefab(newcomers);

        DeadVillagersAlert dead = AlertPrefab<DeadVillagersAlert>("DeadVillagersAlert");
        dead.villagerListContainer = AlertList(dead);
        dead.villagerInfoPrefab = villagerInfo;
        manager.deadVillagersAlertPrefab = Prefab(dead);

        // The same manager is handed on to BuildOtherAlertPrefabs.
        BuildOtherAlertPrefabs(manager);
    }

    // ----- Game over -----

    private static void BuildGameOver()
    {
        // The game over screen has a background and a FadingUI, and it is made after the HUD parts
        // it hides.
        GameOver gameOver = MakeUI<GameOver>("GameOver", canvas);
        gameOver.gameObject.AddComponent<Image>().sprite = Sprite("GameOverBackground");
        gameOver.gameObject.AddComponent<FadingUI>();
        MakeLocalizedText("Title", gameOver.gameObject, "GameOverTitle");
        gameOver.messageText = MakeText("Message", gameOver.gameObject);
        // Transform.Find looks among the canvas's children, so TopBar and FoodRationing must
        // already exist; if either is missing Find returns null and reading gameObject throws.
        gameOver.toHideOnGameOver = new GameObject[]
        {
            canvas.transform.Find("TopBar").gameObject,
            turnComponent.gameObject,
            tabSelector.gameObject,
            canvas.transform.Find("FoodRationing").gameObject,
        };
        village.gameOverPanel = gameOver;
        // The game over object is stored in gameOverRestartParent as well as on the village.
        gameOverRestartParent = gameOver.gameObject;
        // Inactive comes after all of its parts are added.
        Inactive(gameOver.gameObject);
    }

    private static GameObject gameOverRestartParent;

    // ----- Interaction blocker and dialogs -----

    private static void BuildInteractionBlocker()
    {
        // The blocker uses a maxAlpha of 0.5 and gets new, empty enable and disable events rather
        // than null ones.
        defaultInteractionBlocker = MakeUI<InteractionBlocker>("InteractionBlocker", canvas);
        defaultInteractionBlocker.gameObject.AddComponent<Image>().sprite = Sprite("InteractionBlocker");
        defaultInteractionBlocker.maxAlpha = 0.5f;
        defaultInteractionBlocker.onEnable = new UnityEngine.Events.UnityEvent();
        defaultInteractionBlocker.onDisable = new UnityEngine.Events.UnityEvent();
        Inactive(defaultInteractionBlocker.gameObject);
    }

    /// <summary>
    /// A dialog panel: faded in by its Open, holding the default interaction blocker while open.
    /// </summary>
    private static GameObject DialogPanel(string name, GameObject parent)
    {
        // Each panel's background sprite has the panel's own name, e.g. ConfirmDialog; the
        // UseInteractionBlocker gets an empty click event, and the panel ends through Inactive.
        GameObject go = MakeUI(name, parent);
        go.AddComponent<Image>().sprite = Sprite(name);
        go.AddComponent<FadingUI>();
        UseInteractionBlocker blocker = go.AddComponent<UseInteractionBlocker>();
        blocker.onInteractionBlockerClicked = new UnityEngine.Events.UnityEvent();
        return Inactive(go);
    }

    private static void BuildDialogs()
    {
        // The dialogs are made after the blocker, so they are later siblings under the canvas and
        // draw above it.
        DialogManager dialogManager = MakeUI<DialogManager>("Dialogs", canvas);
        GameObject dialogs = dialogManager.gameObject;

        GameObject confirmObject = DialogPanel("ConfirmDialog", dialogs);
        ConfirmDialog confirm = confirmObject.AddComponent<ConfirmDialog>();
        confirm.messageText = MakeLocalizedText("Message", confirmObject, "");
        FadingUI confirmFading = confirmObject.GetComponent<FadingUI>();
        // Yes and No each call their handler through MakeButton and also fade the panel out
        // through a second onClick listener.
        Button yes = MakeButton("YesButton", confirmObject, confirm.OnConfirm);
        yes.onClick.AddListener(confirmFading.FadeOut);
        MakeLocalizedText("Label", yes.gameObject, "Yes");
        Button no = MakeButton("NoButton", confirmObject, confirm.OnCancel);
        no.onClick.AddListener(confirmFading.FadeOut);
        MakeLocalizedText("Label", no.gameObject, "No");
        dialogManager.confirmDialog = confirm;

        GameObject errorObject = DialogPanel("ErrorDialog", dialogs);
        ErrorDialog error = errorObject.AddComponent<ErrorDialog>();
        error.messageText = MakeLocalizedText("Message", errorObject, "");
        error.stackTraceText = MakeText("StackTrace", errorObject);
        // The error dialog's buttons only call its own handlers; no fade is wired here.
        MakeLocalizedText("Label", MakeButton("SendReportButton", errorObject, error.OnSendReport).gameObject, "SendReport");
        MakeLocalizedText("Label", MakeButton("CloseButton", errorObject, error.OnClose).gameObject, "Close");
        dialogManager.errorDialog = error;

        GameObject infoObject = DialogPanel("InfoDialog", dialogs);
        InfoDialog info = infoObject.AddComponent<InfoDialog>();
        info.messageText = MakeLocalizedText("Message", infoObject, "");
        // The Ok button only fades the info dialog out.
        MakeLocalizedText("Label", MakeButton("OkButton", infoObject, infoObject.GetComponent<FadingUI>().FadeOut).gameObject, "Ok");
        dialogManager.infoDialog = info;
        // The info dialog is also kept in the static infoDialog.
        infoDialog = info;

        // A villager speaking a line; a click on the panel closes it once its reading time is over.
        GameObject speakingObject = DialogPanel("VillagerDialogPanel", dialogs);
        villagerDialogPanel = speakingObject.AddComponent<VillagerDialogPanel>();
        villagerDialogPanel.portrait = MakeImage("Portrait", speakingObject);
        villagerDialogPanel.nameText = MakeText("Name", speakingObject);
        villagerDialogPanel.dialogText = MakeText("Text", speakingObject);
        // The whole panel acts as a button that calls FadeOutIfNotTooEarly.
        speakingObject.AddComponent<Button>().onClick.AddListener(villagerDialogPanel.FadeOutIfNotTooEarly);
    }
}
