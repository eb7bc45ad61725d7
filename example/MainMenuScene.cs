using Jalmeria;
using Jalmeria.Audio;
using Jalmeria.Localization;
using Jalmeria.UI;
using Jalmeria.UI.Dialog;
using Jalmeria.UI.Options;
using Jalmeria.UI.SaveLoad;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene 0, the main menu, built as Unity would load it: the objects, their components and the
/// references and button listeners that the editor saved with the scene.
/// </summary>
public static class MainMenuScene
{
    public const string WEBSITE_URL = "https://game-site.example/";
    public const string DOWNLOADS_URL = "https://game-downloads.example/";

    public static void Build()
    {
        SceneKit.MakeGlobalControl();
        SceneKit.MakeRebindableData();
        SceneKit.MakeLocalizationManager();
        MakeAudioManager();
        ScreenManager screenManager = SceneKit.Make<ScreenManager>("ScreenManager");

        GameObject cameraObject = SceneKit.Make("MainCamera");
        cameraObject.AddComponent<Camera>();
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
        GameObject newGameMenu = SceneKit.Inactive(SceneKit.MakeUI("NewGameMenu", menu.gameObject));
        menu.activeMenu = mainButtons;

        FadingUI optionsPanel = MakeOptionsPanel(canvas, screenManager, mainButtonsFading);
        FadingUI saveListPanel = MakeSaveListPanel(canvas, mainButtonsFading);
        NewsletterPanel newsletterPanel = MakeNewsletterPanel(canvas);
        FadingUI tutorialManual = MakeTutorialManual(canvas);

        Button(mainButtons, "NewGameButton", "MainMenuNewGame").onClick.AddListener(() => menu.SetActiveMenu(newGameMenu));
        Button(mainButtons, "LoadGameButton", "MainMenuLoadGame").onClick.AddListener(() => OpenOver(mainButtonsFading, saveListPanel));
        Button(mainButtons, "OptionsButton", "MainMenuOptions").onClick.AddListener(() => OpenOver(mainButtonsFading, optionsPanel));
        Button helpButton = Button(mainButtons, "HelpButton", "MainMenuHelp");
        HelpButton help = helpButton.gameObject.AddComponent<HelpButton>();
        help.tutorialToOpen = tutorialManual;
        help.scaledImage = helpButton.GetComponent<Image>();
        helpButton.onClick.AddListener(help.OpenTutorial);
        Button(mainButtons, "NewsletterButton", "MainMenuNewsletter").onClick.AddListener(newsletterPanel.ToggleVisible);
        Button(mainButtons, "ExitButton", "MainMenuExit").onClick.AddListener(menu.ExitGame);

        Button(newGameMenu, "SandboxButton", "MainMenuSandbox").onClick.AddListener(() => menu.NewGame(1));
        Button(newGameMenu, "ScenarioButton", "MainMenuScenario").onClick.AddListener(() => menu.NewGame(2));
        Button(newGameMenu, "BackButton", "MainMenuBack").onClick.AddListener(() => menu.SetActiveMenu(mainButtons));

        GameObject links = SceneKit.MakeUI("Links", menu.gameObject);
        URLOpener website = Button(links, "WebsiteButton", "MainMenuWebsite").gameObject.AddComponent<URLOpener>();
        website.GetComponent<Button>().onClick.AddListener(() => website.OpenURL(WEBSITE_URL));
        URLOpener downloads = Button(links, "DownloadsButton", "MainMenuDownloads").gameObject.AddComponent<URLOpener>();
        downloads.GetComponent<Button>().onClick.AddListener(() => downloads.OpenURL(DOWNLOADS_URL));

        SceneKit.MakeText("VersionNumber", menu.gameObject).gameObject.AddComponent<VersionNumber>();

        MakeDialogs(canvas);

        SceneKit.Make<NewItchioVersionDetection>("NewVersionDetection");
    }

    /// <summary>
    /// Fades out the menu's buttons and fades in the panel, which reopens them on cancel.
    /// </summary>
    private static void OpenOver(FadingUI menu, FadingUI panel)
    {
        menu.FadeOut();
        panel.FadeIn();
    }

    /// <summary>
    /// A button with a localized label "Label".
    /// </summary>
    private static Button Button(GameObject parent, string name, string labelKey)
    {
        Button button = SceneKit.MakeButton(name, parent, null);
        SceneKit.MakeLocalizedText("Label", button.gameObject, labelKey);
        return button;
    }

    private static void MakeAudioManager()
    {
        AudioManager audioManager = SceneKit.Make<AudioManager>("AudioManager");
        audioManager.dayMusic = SceneKit.Inactive(SceneKit.Make("DayMusic", audioManager.gameObject));
        audioManager.seaWavesSound = SceneKit.Inactive(SceneKit.Make("SeaWaves", audioManager.gameObject));
        audioManager.fallingTreeSound = "event:/Map/FallingTree";
        audioManager.dropToolSound = "event:/UI/DropTool";
        audioManager.calendarStartSound = "event:/UI/CalendarStart";
        audioManager.calendarStopSound = "event:/UI/CalendarStop";
    }

    private static FadingUI MakeOptionsPanel(GameObject canvas, ScreenManager screenManager, FadingUI reopenOnCancel)
    {
        GameObject go = SceneKit.Inactive(SceneKit.MakeUI("OptionsPanel", canvas));
        FadingUI fading = go.AddComponent<FadingUI>();
        OptionsPanel options = go.AddComponent<OptionsPanel>();
        options.screenManager = screenManager;
        options.reopenOnCancel = reopenOnCancel;
        SceneKit.MakeLocalizedText("Title", go, "OptionsTitle");

        options.languageDropdown = MakeDropdown(go, "Language", "OptionsLanguage");
        options.languageDropdown.onValueChanged.AddListener(v => options.OnLanguageSelected());
        options.masterSlider = Labelled<Slider>(go, "MasterVolume", "OptionsMasterVolume");
        options.masterSlider.onValueChanged.AddListener(v => options.OnMasterVolumeChanged());
        options.musicSlider = Labelled<Slider>(go, "MusicVolume", "OptionsMusicVolume");
        options.musicSlider.onValueChanged.AddListener(v => options.OnMusicVolumeChanged());
        options.sfxSlider = Labelled<Slider>(go, "SFXVolume", "OptionsSFXVolume");
        options.sfxSlider.onValueChanged.AddListener(v => options.OnSFXVolumeChanged());
        options.resolutionDropdown = MakeDropdown(go, "Resolution", "OptionsResolution");
        options.fullscreenToggle = Labelled<Toggle>(go, "Fullscreen", "OptionsFullscreen");
        options.fullscreenToggle.isOn = true;

        RebindingMenu rebinding = SceneKit.MakeUI<RebindingMenu>("Keys", go);
        SceneKit.MakeLocalizedText("Title", rebinding.gameObject, "OptionsKeys");
        rebinding.keyPanelList = SceneKit.MakeUI("KeyList", rebinding.gameObject);
        rebinding.keyPanelPrefab = MakeKeyPanelPrefab();
        options.rebindingMenu = rebinding;

        Button(go, "CloseButton", "Close").onClick.AddListener(() => OpenOver(fading, reopenOnCancel));
        return fading;
    }

    /// <summary>
    /// A row "name" with a localized label "Label" and the control "Value" of type T.
    /// </summary>
    private static T Labelled<T>(GameObject parent, string name, string labelKey) where T : Component
    {
        GameObject row = SceneKit.MakeUI(name, parent);
        SceneKit.MakeLocalizedText("Label", row, labelKey);
        return SceneKit.MakeUI<T>("Value", row);
    }

    private static Dropdown MakeDropdown(GameObject parent, string name, string labelKey)
    {
        Dropdown dropdown = Labelled<Dropdown>(parent, name, labelKey);
        dropdown.captionText = SceneKit.MakeText("Caption", dropdown.gameObject);
        return dropdown;
    }

    private static KeyPanel MakeKeyPanelPrefab()
    {
        KeyPanel keyPanel = SceneKit.MakeUI<KeyPanel>("KeyPanel", null);
        keyPanel.defaultColor = Color.white;
        keyPanel.hoveredColor = new Color(0.9f, 0.9f, 0.7f, 1f);
        keyPanel.selectedColor = new Color(1f, 0.8f, 0.4f, 1f);
        keyPanel.label = SceneKit.MakeLocalizedText("Label", keyPanel.gameObject, string.Empty);
        keyPanel.buttonBackground = SceneKit.MakeImage("KeyButton", keyPanel.gameObject);
        keyPanel.buttonText = SceneKit.MakeText("KeyText", keyPanel.buttonBackground.gameObject);
        return SceneKit.Prefab(keyPanel);
    }

    private static FadingUI MakeSaveListPanel(GameObject canvas, FadingUI reopenOnCancel)
    {
        GameObject go = SceneKit.Inactive(SceneKit.MakeUI("SaveListPanel", canvas));
        FadingUI fading = go.AddComponent<FadingUI>();
        SaveListPanel saveList = go.AddComponent<SaveListPanel>();
        saveList.reopenOnCancel = reopenOnCancel;
        SceneKit.MakeLocalizedText("Title", go, "SaveListTitle");
        saveList.previewList = SceneKit.MakeUI("PreviewList", go);
        saveList.saveGamePreviewPrefab = MakeSavedGamePreviewPrefab();
        Button(go, "CloseButton", "Close").onClick.AddListener(() => OpenOver(fading, reopenOnCancel));
        return fading;
    }

    private static SavedGamePreview MakeSavedGamePreviewPrefab()
    {
        SavedGamePreview preview = SceneKit.MakeUI<SavedGamePreview>("SavedGamePreview", null);
        preview.previewImage = SceneKit.MakeImage("PreviewImage", preview.gameObject);
        preview.saveNameText = SceneKit.MakeText("SaveName", preview.gameObject);
        preview.levelNameText = SceneKit.MakeText("LevelName", preview.gameObject);
        preview.gameInfoText = SceneKit.MakeText("GameInfo", preview.gameObject);
        preview.datetimeText = SceneKit.MakeText("Datetime", preview.gameObject);
        Button(preview.gameObject, "LoadButton", "SavePreviewLoad").onClick.AddListener(preview.LoadGame);
        Button(preview.gameObject, "DeleteButton", "SavePreviewDelete").onClick.AddListener(preview.OnDeleteButtonClicked);
        return SceneKit.Prefab(preview);
    }

    private static NewsletterPanel MakeNewsletterPanel(GameObject canvas)
    {
        GameObject go = SceneKit.Inactive(SceneKit.MakeUI("NewsletterPanel", canvas));
        go.AddComponent<FadingUI>();
        NewsletterPanel newsletter = go.AddComponent<NewsletterPanel>();
        SceneKit.MakeLocalizedText("Title", go, "NewsletterTitle");
        newsletter.emailInput = SceneKit.MakeUI<InputField>("EmailInput", go);
        SceneKit.MakeImage("Background", newsletter.emailInput.gameObject, "InputBackground");
        Button(go, "SubscribeButton", "NewsletterSubscribe").onClick.AddListener(newsletter.OnButtonPressed);
        Button(go, "CloseButton", "Close").onClick.AddListener(newsletter.ToggleVisible);
        return newsletter;
    }

    private static FadingUI MakeTutorialManual(GameObject canvas)
    {
        GameObject go = SceneKit.Inactive(SceneKit.MakeUI("TutorialManual", canvas));
        FadingUI fading = go.AddComponent<FadingUI>();
        TutorialManual manual = go.AddComponent<TutorialManual>();
        SceneKit.MakeLocalizedText("Title", go, "TutorialManualTitle");
        manual.pageImage = SceneKit.MakeImage("PageImage", go, "TutorialPage1");
        manual.pageText = SceneKit.MakeLocalizedText("PageText", go, "TutorialPage1");
        manual.pageNumbers = SceneKit.MakeText("PageNumbers", go);
        manual.sprites = new Sprite[] { SceneKit.Sprite("TutorialPage1"), SceneKit.Sprite("TutorialPage2"), SceneKit.Sprite("TutorialPage3") };
        manual.textKeys = new string[] { "TutorialPage1", "TutorialPage2", "TutorialPage3" };
        manual.previousButton = Button(go, "PreviousButton", "Previous");
        manual.previousButton.onClick.AddListener(manual.DecrementPageNumber);
        manual.nextButton = Button(go, "NextButton", "Next");
        manual.nextButton.onClick.AddListener(manual.IncrementPageNumber);
        Button(go, "CloseButton", "Close").onClick.AddListener(fading.FadeOut);
        return fading;
    }

    private static void MakeDialogs(GameObject canvas)
    {
        DialogManager dialogs = SceneKit.MakeUI<DialogManager>("Dialogs", canvas);

        GameObject confirmObject = SceneKit.Inactive(SceneKit.MakeUI("ConfirmDialog", dialogs.gameObject));
        FadingUI confirmFading = confirmObject.AddComponent<FadingUI>();
        ConfirmDialog confirm = confirmObject.AddComponent<ConfirmDialog>();
        confirm.messageText = SceneKit.MakeLocalizedText("Message", confirmObject, string.Empty);
        Button(confirmObject, "YesButton", "Yes").onClick.AddListener(() => { confirm.OnConfirm(); confirmFading.FadeOut(); });
        Button(confirmObject, "NoButton", "No").onClick.AddListener(() => { confirm.OnCancel(); confirmFading.FadeOut(); });
        dialogs.confirmDialog = confirm;

        GameObject errorObject = SceneKit.Inactive(SceneKit.MakeUI("ErrorDialog", dialogs.gameObject));
        errorObject.AddComponent<FadingUI>();
        ErrorDialog error = errorObject.AddComponent<ErrorDialog>();
        error.messageText = SceneKit.MakeLocalizedText("Message", errorObject, string.Empty);
        error.stackTraceText = SceneKit.MakeText("StackTrace", errorObject);
        Button(errorObject, "SendReportButton", "SendReport").onClick.AddListener(error.OnSendReport);
        Button(errorObject, "CloseButton", "Close").onClick.AddListener(error.OnClose);
        dialogs.errorDialog = error;

        GameObject infoObject = SceneKit.Inactive(SceneKit.MakeUI("InfoDialog", dialogs.gameObject));
        FadingUI infoFading = infoObject.AddComponent<FadingUI>();
        InfoDialog info = infoObject.AddComponent<InfoDialog>();
        info.messageText = SceneKit.MakeLocalizedText("Message", infoObject, string.Empty);
        Button(infoObject, "OkButton", "Ok").onClick.AddListener(infoFading.FadeOut);
        dialogs.infoDialog = info;
    }
}
