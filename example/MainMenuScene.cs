using Jalmeria;
using Jalmeria.Audio;
using Jalmeria.Localization;
using Jalmeria.UI;
using Jalmeria.UI.Dialog;
using Jalmeria.UI.SaveLoad;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene 0, the main menu, built as Unity would load it: the objects, their components and the
/// references and button listeners that the editor saved with the scene.
/// </summary>
public static class MainMenuScene
{
    /// <summary>
    /// Opened by the website and downloads buttons under Links.
    /// </summary>
    public const string WEBSITE_URL = "https://game-site.example/";
    public const string DOWNLOADS_URL = "https://game-downloads.example/";

    public static void Build()
    {
        // The global managers, including localization, are created before any localized text or
        // button below.
        SceneKit.MakeGlobalControl();
        SceneKit.MakeRebindableData();
        SceneKit.MakeLocalizationManager();
        MakeAudioManager();
        ScreenManager screenManager = SceneKit.Make<ScreenManager>("ScreenManager");

        GameObject cameraObject = SceneKit.Make("MainCamera");
        cameraObject.AddComponent<Camera>();
        // The camera's map raycaster and the canvas's graphic raycaster are the two sources handed
        // to the interaction manager.
        MapRaycaster mapRaycaster = cameraObject.AddComponent<MapRaycaster>();

        GameObject canvas = SceneKit.Make("Canvas");
        canvas.AddComponent<RectTransform>();
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<CanvasScaler>().uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
        GraphicRaycaster raycaster = canvas.AddComponent<GraphicRaycaster>();

        InteractionManager interactionManager = SceneKit.Make<InteractionManager>("InteractionManager");
        interactionManager.mapRaycaster = mapRaycaster;
        interactionManager.uiRaycasters = new GraphicRaycaster[] { raycaster };

        // The menu and its submenus; the panels below open over it.
        MainMenuController menu = SceneKit.MakeUI<MainMenuController>("MainMenu", canvas);
        GameObject mainButtons = SceneKit.MakeUI("MainButtons", menu.gameObject);
        FadingUI mainButtonsFading = mainButtons.AddComponent<FadingUI>();
        // Only the main buttons start visible. The new-game submenu is inactive until
        // SetActiveMenu swaps it in.
        GameObject newGameMenu = SceneKit.Inactive(SceneKit.MakeUI("NewGameMenu", menu.gameObject));
        menu.activeMenu = mainButtons;

        // Each panel receives the main buttons' fader so that closing the panel brings the buttons
        // back.
        FadingUI optionsPanel = MakeOptionsPanel(canvas, screenManager, mainButtonsFading);
        FadingUI saveListPanel = MakeSaveListPanel(canvas, mainButtonsFading);
        NewsletterPanel newsletterPanel = MakeNewsletterPanel(canvas);
        FadingUI tutorialManual = MakeTutorialManual(canvas);

        SceneKit.MakeLocalizedButton("NewGameButton", mainButtons, "MainMenuNewGame").onClick.AddListener(() => menu.SetActiveMenu(newGameMenu));
        SceneKit.MakeLocalizedButton("LoadGameButton", mainButtons, "MainMenuLoadGame").onClick.AddListener(() => OpenOver(mainButtonsFading, saveListPanel));
        SceneKit.MakeLocalizedButton("OptionsButton", mainButtons, "MainMenuOptions").onClick.AddListener(() => OpenOver(mainButtonsFading, optionsPanel));
        Button helpButton = SceneKit.MakeLocalizedButton("HelpButton", mainButtons, "MainMenuHelp");
        HelpButton help = helpButton.gameObject.AddComponent<HelpButton>();
        help.tutorialToOpen = tutorialManual;
        help.scaledImage = helpButton.GetComponent<Image>();
        helpButton.onClick.AddListener(help.OpenTutorial);
        // The newsletter panel toggles itself and does not go through OpenOver, so the main
        // buttons stay visible behind it.
        SceneKit.MakeLocalizedButton("NewsletterButton", mainButtons, "MainMenuNewsletter").onClick.AddListener(newsletterPanel.ToggleVisible);
        SceneKit.MakeLocalizedButton("ExitButton", mainButtons, "MainMenuExit").onClick.AddListener(menu.ExitGame);

        // The sandbox and scenario buttons differ only in the argument passed to NewGame.
        SceneKit.MakeLocalizedButton("SandboxButton", newGameMenu, "MainMenuSandbox").onClick.AddListener(() => menu.NewGame(1));
        SceneKit.MakeLocalizedButton("ScenarioButton", newGameMenu, "MainMenuScenario").onClick.AddListener(() => menu.NewGame(2));
        SceneKit.MakeLocalizedButton("BackButton", newGameMenu, "MainMenuBack").onClick.AddListener(() => menu.SetActiveMenu(mainButtons));

        GameObject links = SceneKit.MakeUI("Links", menu.gameObject);
        URLOpener website = SceneKit.MakeLocalizedButton("WebsiteButton", links, "MainMenuWebsite").gameObject.AddComponent<URLOpener>();
        // The lambda captures this button's own URLOpener.
        website.GetComponent<Button>().onClick.AddListener(() => website.OpenURL(WEBSITE_URL));
        URLOpener downloads = SceneKit.MakeLocalizedButton("DownloadsButton", links, "MainMenuDownloads").gameObject.AddComponent<URLOpener>();
        downloads.GetComponent<Button>().onClick.AddListener(() => downloads.OpenURL(DOWNLOADS_URL));

        SceneKit.MakeText("VersionNumber", menu.gameObject).gameObject.AddComponent<VersionNumber>();

        // The dialogs are created last, so they are the canvas's last children and draw above the
        // menu and the panels.
        MakeDialogs(canvas);

        SceneKit.Make<NewItchioVersionDetection>("NewVersionDetection");
    }

    /// <summary>
    /// Fades out the menu's buttons and fades in the panel, which reopens them on cancel.
    /// </summary>
    private static void OpenOver(FadingUI menu, FadingUI panel)
    {
        // Also used to close a panel: with the arguments swapped, the panel fades out and the
        // buttons fade back in.
        menu.FadeOut();
        panel.FadeIn();
    }

    private static void MakeAudioManager()
    {
        AudioManager audioManager = SceneKit.Make<AudioManager>("AudioManager");
        // The music and wave objects start inactive.
        audioManager.dayMusic = SceneKit.Inactive(SceneKit.Make("DayMusic", audioManager.gameObject));
        audioManager.seaWavesSound = SceneKit.Inactive(SceneKit.Make("SeaWaves", audioManager.gameObject));
        audioManager.fallingTreeSound = "event:/Map/FallingTree";
        audioManager.dropToolSound = "event:/UI/DropTool";
        audioManager.calendarStartSound = "event:/UI/CalendarStart";
        audioManager.calendarStopSound = "event:/UI/CalendarStop";
    }

    private static FadingUI MakeOptionsPanel(GameObject canvas, ScreenManager screenManager, FadingUI reopenOnCancel)
    {
        // Every panel starts inactive and is shown through its FadingUI.
        GameObject go = SceneKit.Inactive(SceneKit.MakeUI("OptionsPanel", canvas));
        FadingUI fading = go.AddComponent<FadingUI>();
        SceneKit.MakeLocalizedText("Title", go, "OptionsTitle");
        // The same fader is passed on, so the options content can reopen the main buttons on
        // cancel as the close button does.
        SceneKit.AddOptionsPanel(fading, screenManager, reopenOnCancel);
        SceneKit.MakeLocalizedButton("CloseButton", go, "Close").onClick.AddListener(() => OpenOver(fading, reopenOnCancel));
        return fading;
    }

    private static FadingUI MakeSaveListPanel(GameObject canvas, FadingUI reopenOnCancel)
    {
        GameObject go = SceneKit.Inactive(SceneKit.MakeUI("SaveListPanel", canvas));
        FadingUI fading = go.AddComponent<FadingUI>();
        SaveListPanel saveList = go.AddComponent<SaveListPanel>();
        saveList.reopenOnCancel = reopenOnCancel;
        SceneKit.MakeLocalizedText("Title", go, "SaveListTitle");
        saveList.previewList = SceneKit.MakeUI("PreviewList", go);
        saveList.saveGamePreviewPrefab = SceneKit.MakeSavedGamePreviewPrefab(false);
        SceneKit.MakeLocalizedButton("CloseButton", go, "Close").onClick.AddListener(() => OpenOver(fading, reopenOnCancel));
        return fading;
    }

    private static NewsletterPanel MakeNewsletterPanel(GameObject canvas)
    {
        GameObject go = SceneKit.Inactive(SceneKit.MakeUI("NewsletterPanel", canvas));
        // This fader is not kept; the panel is shown and hidden only through ToggleVisible.
        go.AddComponent<FadingUI>();
        NewsletterPanel newsletter = go.AddComponent<NewsletterPanel>();
        SceneKit.MakeLocalizedText("Title", go, "NewsletterTitle");
        newsletter.emailInput = SceneKit.MakeUI<InputField>("EmailInput", go);
        SceneKit.MakeImage("Background", newsletter.emailInput.gameObject, "InputBackground");
        SceneKit.MakeLocalizedButton("SubscribeButton", go, "NewsletterSubscribe").onClick.AddListener(newsletter.OnButtonPressed);
        SceneKit.MakeLocalizedButton("CloseButton", go, "Close").onClick.AddListener(newsletter.ToggleVisible);
        return newsletter;
    }

    private static FadingUI MakeTutorialManual(GameObject canvas)
    {
        GameObject go = SceneKit.Inactive(SceneKit.MakeUI("TutorialManual", canvas));
        FadingUI fading = go.AddComponent<FadingUI>();
        SceneKit.MakeLocalizedText("Title", go, "TutorialManualTitle");
        SceneKit.AddTutorialManual(fading);
        return fading;
    }

    private static void MakeDialogs(GameObject canvas)
    {
        DialogManager dialogs = SceneKit.MakeUI<DialogManager>("Dialogs", canvas);

        GameObject confirmObject = SceneKit.Inactive(SceneKit.MakeUI("ConfirmDialog", dialogs.gameObject));
        FadingUI confirmFading = confirmObject.AddComponent<FadingUI>();
        ConfirmDialog confirm = confirmObject.AddComponent<ConfirmDialog>();
        confirm.messageText = SceneKit.MakeLocalizedText("Message", confirmObject, string.Empty);
        // The dialog's handler runs before the fade-out, on both Yes and No.
        SceneKit.MakeLocalizedButton("YesButton", confirmObject, "Yes").onClick.AddListener(() => { confirm.OnConfirm(); confirmFading.FadeOut(); });
        SceneKit.MakeLocalizedButton("NoButton", confirmObject, "No").onClick.AddListener(() => { confirm.OnCancel(); confirmFading.FadeOut(); });
        dialogs.confirmDialog = confirm;

        GameObject errorObject = SceneKit.Inactive(SceneKit.MakeUI("ErrorDialog", dialogs.gameObject));
        // This fader is not referenced here; closing goes through OnClose.
        errorObject.AddComponent<FadingUI>();
        ErrorDialog error = errorObject.AddComponent<ErrorDialog>();
        error.messageText = SceneKit.MakeLocalizedText("Message", errorObject, string.Empty);
        error.stackTraceText = SceneKit.MakeText("StackTrace", errorObject);
        SceneKit.MakeLocalizedButton("SendReportButton", errorObject, "SendReport").onClick.AddListener(error.OnSendReport);
        SceneKit.MakeLocalizedButton("CloseButton", errorObject, "Close").onClick.AddListener(error.OnClose);
        dialogs.errorDialog = error;

        GameObject infoObject = SceneKit.Inactive(SceneKit.MakeUI("InfoDialog", dialogs.gameObject));
        FadingUI infoFading = infoObject.AddComponent<FadingUI>();
        InfoDialog info = infoObject.AddComponent<InfoDialog>();
        info.messageText = SceneKit.MakeLocalizedText("Message", infoObject, string.Empty);
        // Ok only fades the dialog out and calls nothing on InfoDialog.
        SceneKit.MakeLocalizedButton("OkButton", infoObject, "Ok").onClick.AddListener(infoFading.FadeOut);
        dialogs.infoDialog = info;
    }
}
