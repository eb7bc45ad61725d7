// The level scenes: the menu button and the panels it opens (escape menu, save list with the new
// save entry, options with the key bindings, tutorial manual), above the interaction blocker.
using Jalmeria;
using Jalmeria.UI;
using Jalmeria.UI.SaveLoad;
using UnityEngine;
using UnityEngine.SceneManagement;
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

    private static void BuildMenus()
    {
        FadingUI escMenu = MenuPanel("EscMenu", "MenuTitle");
        FadingUI saveList = BuildSaveListPanel(escMenu);
        FadingUI options = BuildOptionsPanel(escMenu);
        FadingUI tutorial = BuildTutorialManual();

        GameObject menu = escMenu.gameObject;
        escMenuButton.escMenu = menu;
        escMenuButton.GetComponent<Button>().onClick.AddListener(escMenu.FadeIn);
        MakeLocalizedButton("ResumeButton", menu, "MenuResume").onClick.AddListener(escMenu.FadeOut);
        Button save = MakeLocalizedButton("SaveButton", menu, "MenuSave");
        save.onClick.AddListener(escMenu.FadeOut);
        save.onClick.AddListener(saveList.FadeIn);
        Button optionsButton = MakeLocalizedButton("OptionsButton", menu, "MenuOptions");
        optionsButton.onClick.AddListener(escMenu.FadeOut);
        optionsButton.onClick.AddListener(options.FadeIn);
        Button help = MakeLocalizedButton("HelpButton", menu, "MenuHelp");
        HelpButton helpButton = help.gameObject.AddComponent<HelpButton>();
        helpButton.tutorialToOpen = tutorial;
        helpButton.scaledImage = help.GetComponent<Image>();
        help.onClick.AddListener(escMenu.FadeOut);
        help.onClick.AddListener(helpButton.OpenTutorial);
        MakeLocalizedButton("RestartButton", menu, "MenuRestart").onClick.AddListener(level.RestartLevel);
        // The sandbox (index 1) leads on to the scenario, the next index of the build settings;
        // the developers' scene (3) leads nowhere.
        if (SceneManager.GetActiveScene().buildIndex == 1)
            MakeLocalizedButton("NextLevelButton", menu, "MenuNextLevel").onClick.AddListener(level.NextLevel);
        MakeLocalizedButton("MainMenuButton", menu, "MenuMainMenu").onClick.AddListener(level.ReturnToMainMenu);
        MakeLocalizedButton("QuitButton", menu, "MenuQuit").onClick.AddListener(level.ExitGame);

        // The game over screen leaves the level the same ways.
        MakeLocalizedButton("RestartButton", gameOverRestartParent, "MenuRestart").onClick.AddListener(level.RestartLevel);
        MakeLocalizedButton("MainMenuButton", gameOverRestartParent, "MenuMainMenu").onClick.AddListener(level.ReturnToMainMenu);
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
        Button saveButton = MakeLocalizedButton("SaveButton", entry.gameObject, "SaveButton");
        saveButton.onClick.AddListener(newSave.Save);
        newSave.idleStateObjects = new GameObject[] { idle };
        newSave.activeStateObjects = new GameObject[] { nameInput.gameObject, saveButton.gameObject };

        saveList.previewList = MakeUI("PreviewList", go);
        saveList.saveGamePreviewPrefab = MakeSavedGamePreviewPrefab(true);

        Button close = MakeLocalizedButton("CloseButton", go, "Close");
        close.onClick.AddListener(fading.FadeOut);
        close.onClick.AddListener(reopenOnCancel.FadeIn);
        return fading;
    }

    private static FadingUI BuildOptionsPanel(FadingUI reopenOnCancel)
    {
        FadingUI fading = MenuPanel("OptionsPanel", "OptionsTitle");
        AddOptionsPanel(fading, screenManager, reopenOnCancel);

        Button close = MakeLocalizedButton("CloseButton", fading.gameObject, "Close");
        close.onClick.AddListener(fading.FadeOut);
        close.onClick.AddListener(reopenOnCancel.FadeIn);
        return fading;
    }

    private static FadingUI BuildTutorialManual()
    {
        FadingUI fading = MenuPanel("TutorialManual", "TutorialManualTitle");
        AddTutorialManual(fading);
        return fading;
    }
}
