// The level scenes: the menu button and the panels it opens (escape menu, save list with the new
// save entry, options with the key bindings, tutorial manual), above the interaction blocker.
using Jalmeria;
using Jalmeria.UI;
using Jalmeria.UI.Options;
using Jalmeria.UI.SaveLoad;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

public static partial class LevelScene
{
    private static EscMenuButton escMenuButton;

    /// <summary>
    /// The menu button of the HUD (its menu comes later in the hierarchy, above the blocker).
    /// </summary>
    private static void BuildMenuButton()
    {
        Button button = MakeButton("MenuButton", canvas, null);
        escMenuButton = button.gameObject.AddComponent<EscMenuButton>();
        escMenuButton.wheel = MakeImage("Wheel", button.gameObject, "MenuWheel");
        escMenuButton.duration = 0.3f;
        escMenuButton.rotation = 90;
        MakeLocalizedText("Label", button.gameObject, "Menu");
    }

    /// <summary>
    /// A panel opened over the map: faded in and out, holding the interaction blocker while open.
    /// </summary>
    private static FadingUI MenuPanel(string name, string titleKey)
    {
        GameObject go = MakeUI(name, canvas);
        go.AddComponent<Image>().sprite = Sprite(name);
        FadingUI fading = go.AddComponent<FadingUI>();
        UseInteractionBlocker blocker = go.AddComponent<UseInteractionBlocker>();
        blocker.onInteractionBlockerClicked = new UnityEngine.Events.UnityEvent();
        MakeLocalizedText("Title", go, titleKey);
        Inactive(go);
        return fading;
    }

    private static Button MenuButton(string name, GameObject parent, string labelKey)
    {
        Button button = MakeButton(name, parent, null);
        MakeLocalizedText("Label", button.gameObject, labelKey);
        return button;
    }

    private static void BuildMenus()
    {
        FadingUI escMenu = MenuPanel("EscMenu", "MenuTitle");
        FadingUI saveList = BuildSaveListPanel(escMenu);
        FadingUI options = BuildOptionsPanel(escMenu);
        FadingUI tutorial = BuildTutorialManual();

        GameObject menu = escMenu.gameObject;
        escMenuButton.escMenu = menu;
        escMenuButton.GetComponent<Button>().onClick.AddListener(escMenu.FadeIn);
        MenuButton("ResumeButton", menu, "MenuResume").onClick.AddListener(escMenu.FadeOut);
        Button save = MenuButton("SaveButton", menu, "MenuSave");
        save.onClick.AddListener(escMenu.FadeOut);
        save.onClick.AddListener(saveList.FadeIn);
        Button optionsButton = MenuButton("OptionsButton", menu, "MenuOptions");
        optionsButton.onClick.AddListener(escMenu.FadeOut);
        optionsButton.onClick.AddListener(options.FadeIn);
        Button help = MenuButton("HelpButton", menu, "MenuHelp");
        HelpButton helpButton = help.gameObject.AddComponent<HelpButton>();
        helpButton.tutorialToOpen = tutorial;
        helpButton.scaledImage = help.GetComponent<Image>();
        help.onClick.AddListener(escMenu.FadeOut);
        help.onClick.AddListener(helpButton.OpenTutorial);
        MenuButton("RestartButton", menu, "MenuRestart").onClick.AddListener(level.RestartLevel);
        // The sandbox (index 1) leads on to the scenario, the next index of the build settings.
        if (level is SandboxLevel)
            MenuButton("NextLevelButton", menu, "MenuNextLevel").onClick.AddListener(level.NextLevel);
        MenuButton("MainMenuButton", menu, "MenuMainMenu").onClick.AddListener(level.ReturnToMainMenu);
        MenuButton("QuitButton", menu, "MenuQuit").onClick.AddListener(level.ExitGame);

        // The game over screen leaves the level the same ways.
        MenuButton("RestartButton", gameOverRestartParent, "MenuRestart").onClick.AddListener(level.RestartLevel);
        MenuButton("MainMenuButton", gameOverRestartParent, "MenuMainMenu").onClick.AddListener(level.ReturnToMainMenu);
    }

    private static FadingUI BuildSaveListPanel(FadingUI reopenOnCancel)
    {
        FadingUI fading = MenuPanel("SaveListPanel", "SaveListTitle");
        GameObject go = fading.gameObject;
        SaveListPanel saveList = go.AddComponent<SaveListPanel>();
        saveList.reopenOnCancel = reopenOnCancel;

        // The new save entry: a click turns it into a name field and a save button.
        Button entry = MakeButton("NewSave", go, null);
        NewSavePanel newSave = entry.gameObject.AddComponent<NewSavePanel>();
        entry.onClick.AddListener(() => newSave.SetState(true));
        GameObject idle = MakeLocalizedText("Label", entry.gameObject, "NewSave").gameObject;
        InputField nameInput = MakeUI<InputField>("NameInput", entry.gameObject);
        MakeImage("Background", nameInput.gameObject, "InputBackground");
        newSave.saveNameInput = nameInput;
        Button saveButton = MenuButton("SaveButton", entry.gameObject, "SaveButton");
        saveButton.onClick.AddListener(newSave.Save);
        newSave.idleStateObjects = new GameObject[] { idle };
        newSave.activeStateObjects = new GameObject[] { nameInput.gameObject, saveButton.gameObject };

        saveList.previewList = MakeUI("PreviewList", go);
        SavedGamePreview preview = MakeUI<SavedGamePreview>("SavedGamePreview", null);
        preview.previewImage = MakeImage("PreviewImage", preview.gameObject);
        preview.saveNameText = MakeText("SaveName", preview.gameObject);
        preview.levelNameText = MakeText("LevelName", preview.gameObject);
        preview.gameInfoText = MakeText("GameInfo", preview.gameObject);
        preview.datetimeText = MakeText("Datetime", preview.gameObject);
        MenuButton("LoadButton", preview.gameObject, "SavePreviewLoad").onClick.AddListener(preview.LoadGame);
        MenuButton("OverwriteButton", preview.gameObject, "SavePreviewOverwrite").onClick.AddListener(preview.SaveGame);
        MenuButton("DeleteButton", preview.gameObject, "SavePreviewDelete").onClick.AddListener(preview.OnDeleteButtonClicked);
        saveList.saveGamePreviewPrefab = Prefab(preview);

        Button close = MenuButton("CloseButton", go, "Close");
        close.onClick.AddListener(fading.FadeOut);
        close.onClick.AddListener(reopenOnCancel.FadeIn);
        return fading;
    }

    private static T Labelled<T>(GameObject parent, string name, string labelKey) where T : Component
    {
        GameObject row = MakeUI(name, parent);
        MakeLocalizedText("Label", row, labelKey);
        return MakeUI<T>("Value", row);
    }

    private static Dropdown LabelledDropdown(GameObject parent, string name, string labelKey)
    {
        Dropdown dropdown = Labelled<Dropdown>(parent, name, labelKey);
        dropdown.captionText = MakeText("Caption", dropdown.gameObject);
        return dropdown;
    }

    private static FadingUI BuildOptionsPanel(FadingUI reopenOnCancel)
    {
        FadingUI fading = MenuPanel("OptionsPanel", "OptionsTitle");
        GameObject go = fading.gameObject;
        OptionsPanel options = go.AddComponent<OptionsPanel>();
        options.screenManager = screenManager;
        options.reopenOnCancel = reopenOnCancel;

        options.languageDropdown = LabelledDropdown(go, "Language", "OptionsLanguage");
        options.languageDropdown.onValueChanged.AddListener(value => options.OnLanguageSelected());
        options.masterSlider = Labelled<Slider>(go, "MasterVolume", "OptionsMasterVolume");
        options.masterSlider.onValueChanged.AddListener(value => options.OnMasterVolumeChanged());
        options.musicSlider = Labelled<Slider>(go, "MusicVolume", "OptionsMusicVolume");
        options.musicSlider.onValueChanged.AddListener(value => options.OnMusicVolumeChanged());
        options.sfxSlider = Labelled<Slider>(go, "SFXVolume", "OptionsSFXVolume");
        options.sfxSlider.onValueChanged.AddListener(value => options.OnSFXVolumeChanged());
        options.resolutionDropdown = LabelledDropdown(go, "Resolution", "OptionsResolution");
        options.fullscreenToggle = Labelled<Toggle>(go, "Fullscreen", "OptionsFullscreen");
        options.fullscreenToggle.isOn = true;

        RebindingMenu rebinding = MakeUI<RebindingMenu>("Keys", go);
        MakeLocalizedText("Title", rebinding.gameObject, "OptionsKeys");
        rebinding.keyPanelList = MakeUI("KeyList", rebinding.gameObject);
        KeyPanel keyPanel = MakeUI<KeyPanel>("KeyPanel", null);
        keyPanel.defaultColor = Color.white;
        keyPanel.hoveredColor = new Color(0.9f, 0.9f, 0.7f, 1f);
        keyPanel.selectedColor = new Color(1f, 0.8f, 0.4f, 1f);
        keyPanel.label = MakeLocalizedText("Label", keyPanel.gameObject, "");
        keyPanel.buttonBackground = MakeImage("KeyButton", keyPanel.gameObject);
        keyPanel.buttonText = MakeText("KeyText", keyPanel.buttonBackground.gameObject);
        rebinding.keyPanelPrefab = Prefab(keyPanel);
        options.rebindingMenu = rebinding;

        Button close = MenuButton("CloseButton", go, "Close");
        close.onClick.AddListener(fading.FadeOut);
        close.onClick.AddListener(reopenOnCancel.FadeIn);
        return fading;
    }

    private static FadingUI BuildTutorialManual()
    {
        FadingUI fading = MenuPanel("TutorialManual", "TutorialManualTitle");
        GameObject go = fading.gameObject;
        TutorialManual manual = go.AddComponent<TutorialManual>();
        manual.pageImage = MakeImage("PageImage", go, "TutorialPage1");
        manual.pageText = MakeLocalizedText("PageText", go, "TutorialPage1");
        manual.pageNumbers = MakeText("PageNumbers", go);
        manual.sprites = new Sprite[] { Sprite("TutorialPage1"), Sprite("TutorialPage2"), Sprite("TutorialPage3") };
        manual.textKeys = new string[] { "TutorialPage1", "TutorialPage2", "TutorialPage3" };
        manual.previousButton = MenuButton("PreviousButton", go, "Previous");
        manual.previousButton.onClick.AddListener(manual.DecrementPageNumber);
        manual.nextButton = MenuButton("NextButton", go, "Next");
        manual.nextButton.onClick.AddListener(manual.IncrementPageNumber);
        MenuButton("CloseButton", go, "Close").onClick.AddListener(fading.FadeOut);
        return fading;
    }
}
