/*
 * Tests the options panel end to end: each test loads a scene with Play.Load, drives the UI
 * through text commands in Play.Do, then checks engine state (Screen, AudioManager, PlayerPrefs,
 * key bindings) and the text shown. To test that choices survive a restart, a test passes the data
 * folder returned by the first load into a later Play.Load. FIRST_KEY is the first row of the key
 * list, which the assertions show is bound to EndTurn.
 */
using System.Collections.Generic;
using Jalmeria;
using Jalmeria.Audio;
using Jalmeria.Localization;
using Jalmeria.UI.Dialog;
using Jalmeria.UI.Options;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class OptionsTests
{
    private const string MENU_OPTIONS = "Canvas/OptionsPanel/";
    private const string FIRST_KEY = "Keys/KeyList/KeyPanel(Clone)#1";

    /// <summary>
    /// Returns the T component of the object at that scene path, so a test can read a dropdown,
    /// slider or toggle value directly instead of its rendered text.
    /// </summary>
    private static T Control<T>(string path) where T : Component
    {
        return Engine.Find(path).GetComponent<T>();
    }

    [Fact]
    public void OptionsChosenInTheMainMenuRunTheLevelAfterARestart()
    {
        // The returned data folder is kept so the second load reads the choices saved during this
        // one.
        string data = Play.Load(0);
        // Order matters here: clicking the key row puts it in its waiting state, so the following
        // "key F6" becomes that row's binding instead of acting as an ordinary key press.
        Play.Do("click Canvas/MainMenu/MainButtons/OptionsButton",
            "set " + MENU_OPTIONS + "Language/Value 1",
            "set " + MENU_OPTIONS + "MasterVolume/Value 0.3",
            "set " + MENU_OPTIONS + "MusicVolume/Value 0.4",
            "set " + MENU_OPTIONS + "Resolution/Value 1",
            "set " + MENU_OPTIONS + "Fullscreen/Value off",
            "click " + MENU_OPTIONS + FIRST_KEY,
            "key F6");
        // The links shown beside the panel are redrawn in French at once; the volumes are set at once.
        Assert.Equal("Site web", Play.Text("Canvas/MainMenu/Links/WebsiteButton/Label"));
        Assert.Equal("F6", Play.Text(MENU_OPTIONS + FIRST_KEY + "/KeyButton/KeyText"));
        Assert.Equal(0.3f, AudioManager.Instance.GetMasterVolume());
        Play.Do("click " + MENU_OPTIONS + "CloseButton");
        // Checked after Close; index 1 of this setup's resolution list is 1600 x 900.
        Assert.Equal("1600 x 900", Screen.currentResolution.width + " x " + Screen.currentResolution.height);
        Assert.False(Screen.fullScreen);

        // The next start, in the level: everything comes back from the same data folder.
        Play.Load(1, data);
        // "Tour" on the turn label shows that language index 1 (French) came back from the saved
        // data.
        Assert.Equal("Tour", Play.Text("Canvas/Calendar/TurnCount/Label"));
        Assert.Equal(0.3f, AudioManager.Instance.GetMasterVolume());
        Assert.Equal(0.4f, AudioManager.Instance.GetMusicVolume());
        Assert.Equal(1600, Screen.currentResolution.width);
        Assert.False(Screen.fullScreen);
        Assert.Equal(KeyCode.F6, Play.Key("EndTurn"));
        // F6 now ends the turn by raising the confirm dialog; Confirm plus the 6 s night wait
        // moves the turn from 0 to 1.
        Play.Do("key F6");
        Assert.True(DialogManager.Instance.confirmDialog.gameObject.activeInHierarchy);
        Play.Do("key " + Play.Key("Confirm"), "wait 6");
        Assert.Equal(1, Level.Instance.turn);

        // The level's panel shows the kept choices; closing it keeps them as they are.
        Play.Do("click Canvas/MenuButton", "click Canvas/EscMenu/OptionsButton");
        Assert.Equal(1, Control<Dropdown>(MENU_OPTIONS + "Language/Value").value);
        Assert.Equal(0.3f, Control<Slider>(MENU_OPTIONS + "MasterVolume/Value").value);
        Assert.Equal("1600 x 900", Play.Text(MENU_OPTIONS + "Resolution/Value/Caption"));
        Assert.False(Control<Toggle>(MENU_OPTIONS + "Fullscreen/Value").isOn);
        Play.Do("click " + MENU_OPTIONS + "CloseButton");
        // ResolutionFullscreen is stored as an int, with 0 for the windowed choice made by setting
        // Fullscreen off.
        Assert.Equal(0.3f, PlayerPrefs.GetFloat("MasterVolume"));
        Assert.Equal(0.3f, AudioManager.Instance.GetMasterVolume());
        Assert.Equal(0, PlayerPrefs.GetInt("ResolutionFullscreen"));
        Assert.False(Screen.fullScreen);
    }

    [Fact]
    public void LanguagesKeepTheirOwnNamesFallBackToEnglishAndTheSwitchKeyHoldsTheOther()
    {
        Play.Load(0);
        Play.Do("click Canvas/MainMenu/MainButtons/OptionsButton", "set " + MENU_OPTIONS + "Language/Value 1");
        Dropdown languages = Control<Dropdown>(MENU_OPTIONS + "Language/Value");
        // Each language is listed under its own name, untranslated even while French is chosen.
        Assert.Equal(new List<string> { "English", "Français" }, languages.options.ConvertAll(o => o.text));

        // "KeyMenu" has no French text: the English one is shown. A name with no row shows its key.
        Assert.Equal("Finir le tour", Play.Text(MENU_OPTIONS + FIRST_KEY + "/Label"));
        Assert.Equal("Menu", Play.Text(MENU_OPTIONS + "Keys/KeyList/KeyPanel(Clone)#4/Label"));
        KeyPanel row = Engine.Find(MENU_OPTIONS + FIRST_KEY).GetComponent<KeyPanel>();
        // A binding name with no text row makes the label show its lookup key wrapped in <? and
        // ?>.
        row.InputCode = "Jump";
        Assert.Equal("<?KeyJump?>", Play.Text(MENU_OPTIONS + FIRST_KEY + "/Label"));

        // The switch key shows the other language while it is held, the chosen one once released,
        // and changes no saved choice.
        string label = MENU_OPTIONS + "Language/Label";
        // SetKey keeps the key held across frames, and the short wait lets frames run so the label
        // redraws; a full press with "key" ends back on the chosen language and leaves the saved
        // "Fr" untouched.
        Input.SetKey(Play.Key("SwitchLanguage"), true);
        Play.Do("wait 0.1");
        Assert.Equal("Language", Play.Text(label));
        Input.SetKey(Play.Key("SwitchLanguage"), false);
        Play.Do("wait 0.1");
        Assert.Equal("Langue", Play.Text(label));
        Play.Do("key " + Play.Key("SwitchLanguage"));
        Assert.Equal("Langue", Play.Text(label));
        Assert.Equal("Fr", PlayerPrefs.GetString("Language"));
    }

    [Fact]
    public void AnUnknownSavedResolutionGivesTheDisplaysLargestAndNoSavedVolumeKeepsTheStudioLevel()
    {
        string data = Play.Load(0);
        // The saved 800 x 600 is not in the display's list, so the next load falls back to the
        // largest mode, 1920 fullscreen.
        PlayerPrefs.SetInt("ResolutionWidth", 800);
        PlayerPrefs.SetInt("ResolutionHeight", 600);
        PlayerPrefs.SetInt("ResolutionFullscreen", 0);
        PlayerPrefs.Save();

        Play.Load(0, data);
        Assert.Equal(1920, Screen.currentResolution.width);
        Assert.True(Screen.fullScreen);
        // The saved one stays until the panel is closed.
        Assert.Equal(800, PlayerPrefs.GetInt("ResolutionWidth"));
        // With no saved volume the SFX level is 1 and the master slider shows 0.5.
        Assert.Equal(1f, AudioManager.Instance.GetSFXVolume());

        Play.Do("click Canvas/MainMenu/MainButtons/OptionsButton");
        Assert.Equal(0.5f, Control<Slider>(MENU_OPTIONS + "MasterVolume/Value").value);
        Assert.Equal("1920 x 1080", Play.Text(MENU_OPTIONS + "Resolution/Value/Caption"));
        // Closing the panel with Cancel writes the resolution in use (1920, fullscreen 1) over the
        // unknown saved one.
        Play.Do("key " + Play.Key("Cancel"));
        Assert.False(Engine.Find(MENU_OPTIONS.TrimEnd('/')).activeSelf);
        Assert.Equal(1920, PlayerPrefs.GetInt("ResolutionWidth"));
        Assert.Equal(1, PlayerPrefs.GetInt("ResolutionFullscreen"));
    }

    [Fact]
    public void AWaitingBindingTakesCancelAndClosingThePanelKeepsTheBindings()
    {
        string data = Play.Load(0);
        string panel = MENU_OPTIONS.TrimEnd('/');
        // Both rows are clicked, but only the first waits, so Escape becomes EndTurn's key,
        // Confirm keeps Return, and the panel stays open.
        Play.Do("click Canvas/MainMenu/MainButtons/OptionsButton",
            "click " + MENU_OPTIONS + FIRST_KEY,
            "click " + MENU_OPTIONS + "Keys/KeyList/KeyPanel(Clone)#2",
            "key Escape");
        // Only the first row waited; Escape became its key and did not close the panel.
        Assert.Equal(KeyCode.Escape, Play.Key("EndTurn"));
        Assert.Equal(KeyCode.Return, Play.Key("Confirm"));
        Assert.Equal("Return", Play.Text(MENU_OPTIONS + "Keys/KeyList/KeyPanel(Clone)#2/KeyButton/KeyText"));
        Assert.True(Engine.Find(panel).activeSelf);

        // A modifier alone is a key too; Cancel, now no longer waited for, closes the panel.
        Play.Do("click " + MENU_OPTIONS + FIRST_KEY,
            "key LeftShift",
            "key " + Play.Key("Cancel"));
        Assert.False(Engine.Find(panel).activeSelf);
        Play.Load(0, data);
        Assert.Equal(KeyCode.LeftShift, Play.Key("EndTurn"));
    }
}
