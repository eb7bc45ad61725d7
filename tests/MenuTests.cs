using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Jalmeria;
using Jalmeria.Save;
using Jalmeria.UI.Dialog;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Village = Jalmeria.Village.Village;

/// <summary>
/// Main menu, newsletter, new-version check (against the version server replacement on
/// loopback), leaving and restarting a level.
/// </summary>
public class MenuTests : IDisposable
{
    private const string MAIN = "Canvas/MainMenu/MainButtons/";
    private const string NEWSLETTER = "Canvas/NewsletterPanel/";
    private const string CONFIRM = "Canvas/Dialogs/ConfirmDialog/";

    private readonly string redirectBefore = Environment.GetEnvironmentVariable("UNITY_WWW_REDIRECT");
    private readonly List<VersionServer.VersionServer> servers = new List<VersionServer.VersionServer>();

    public void Dispose()
    {
        foreach (VersionServer.VersionServer server in servers)
            server.Stop();
        Environment.SetEnvironmentVariable("UNITY_WWW_REDIRECT", redirectBefore);
    }

    /// <summary>
    /// Starts a version server that knows the game's win32 channel at that version, on a free
    /// loopback port, and points the version check's address at it.
    /// </summary>
    private void ServeLatest(string version)
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        VersionServer.VersionServer server = new VersionServer.VersionServer(port, new[] { "YOUR_GAME_ID/win32=" + version });
        server.Start();
        servers.Add(server);
        Environment.SetEnvironmentVariable("UNITY_WWW_REDIRECT", "https://itch.io/api/1/x/wharf=http://127.0.0.1:" + port);
    }

    private static bool Active(string path)
    {
        return Engine.Find(path.TrimEnd('/')).activeInHierarchy;
    }

    [Fact]
    public void NewGameFromTheMainMenuStartsTheLevel()
    {
        ServeLatest("1.0.0");
        Play.Load(0);
        Assert.Contains("VersionNumber: \"Version 1.0.0\"", Play.Do("show Canvas/MainMenu"));
        GlobalControl global = GlobalControl.Instance;

        // The submenu replaces the main buttons, and Back brings them again.
        Play.Do("click " + MAIN + "NewGameButton");
        Assert.False(Active(MAIN));
        Assert.True(Active("Canvas/MainMenu/NewGameMenu"));
        Play.Do("click Canvas/MainMenu/NewGameMenu/BackButton");
        Assert.True(Active(MAIN));
        Assert.False(Active("Canvas/MainMenu/NewGameMenu"));

        Play.Do("click " + MAIN + "NewGameButton", "click Canvas/MainMenu/NewGameMenu/SandboxButton");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.IsType<SandboxLevel>(Level.Instance);
        Assert.Equal(0, Level.Instance.turn);
        Assert.Equal(3, Village.Instance.Villagers.Count);
        Assert.Contains("Value: \"1\"", Play.Do("show Canvas/Calendar/TurnCount"));
        // The GlobalControl of the menu goes on into the level, alone.
        Assert.Same(global, GlobalControl.Instance);
        Assert.Single(Engine.SceneRoots().FindAll(g => g.GetComponent<GlobalControl>() != null));
    }

    [Fact]
    public void NewsletterKeepsTypedAddressesOneALineAndRefusesAnEmptyField()
    {
        string data = Play.Load(0);
        string file = Path.Combine(data, "Newsletter.bleigh");
        Play.Do("click " + MAIN + "NewsletterButton");
        Assert.True(Active(NEWSLETTER));

        // Nothing typed: no file, nothing moves.
        Play.Do("click " + NEWSLETTER + "SubscribeButton");
        Assert.False(File.Exists(file));

        Play.Do("type " + NEWSLETTER + "EmailInput ann@example.org", "click " + NEWSLETTER + "SubscribeButton");
        Assert.Equal(new[] { "ann@example.org" }, File.ReadAllLines(file));
        Assert.Contains("EmailInput: input \"\"", Play.Do("show " + NEWSLETTER + "EmailInput"));
        // The punch tweens shake the field, then it comes back as it was.
        Transform field = Engine.Find(NEWSLETTER + "EmailInput").transform;
        Assert.NotEqual(new Vector3(1, 1, 1), field.localScale);
        Play.Do("wait 5");
        Assert.Equal(new Vector3(1, 1, 1), field.localScale);

        // The panel fades out and in again.
        Play.Do("click " + NEWSLETTER + "CloseButton");
        Assert.False(Active(NEWSLETTER));

        // The next start adds to the addresses kept; the empty field still adds nothing.
        Play.Load(0, data);
        Play.Do("click " + MAIN + "NewsletterButton",
            "type " + NEWSLETTER + "EmailInput bob@example.org", "click " + NEWSLETTER + "SubscribeButton",
            "click " + NEWSLETTER + "SubscribeButton");
        Assert.Equal(new[] { "ann@example.org", "bob@example.org" }, File.ReadAllLines(file));
    }

    [Fact]
    public void ANewerVersionOnTheServerOffersTheDownloadPageThatOpensAndQuits()
    {
        ServeLatest("1.1.0");
        Play.Load(0);
        Play.Do("wait 0.5");
        Assert.True(Active(CONFIRM));
        Assert.Contains("A new version of the game is out", Play.Do("show " + CONFIRM + "Message"));

        // Declined: the dialog goes, the game goes on.
        Play.Do("click " + CONFIRM + "NoButton");
        Assert.False(Active(CONFIRM));
        Assert.False(Engine.QuitRequested);

        // Next start: confirmed, the page opens (the stand-in prints it) and the game quits.
        Play.Load(0);
        Play.Do("wait 0.5");
        TextWriter console = Console.Out;
        StringWriter printed = new StringWriter();
        Console.SetOut(printed);
        try
        {
            Play.Do("click " + CONFIRM + "YesButton");
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Contains("OpenURL: https://game-downloads.example/download", printed.ToString());
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void TheSameVersionOnTheServerShowsNothing()
    {
        ServeLatest("1.0.0");
        Play.Load(0);
        Play.Do("wait 1");
        Assert.False(Active(CONFIRM));
        Assert.True(Active(MAIN));
    }

    [Fact]
    public void ReturnToTheMainMenuAsksWhileVillagersLiveAndNotAfterTheGameIsLost()
    {
        Play.Load(1);
        Play.Do("click Canvas/MenuButton", "click Canvas/EscMenu/MainMenuButton");
        Assert.True(Active(CONFIRM));
        Assert.Contains("Leave the level without saving?", Play.Do("show " + CONFIRM + "Message"));
        Play.Do("click " + CONFIRM + "NoButton");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.False(Active(CONFIRM));

        Play.Do("click Canvas/EscMenu/MainMenuButton", "click " + CONFIRM + "YesButton");
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.True(Active(MAIN));

        // Every villager dead at the end of the turn: the game over's button leaves at once.
        Play.Load(1);
        foreach (Jalmeria.Village.Villager villager in Village.Instance.Villagers)
            villager.healthPercentage = 0.05f;
        Play.Do("set Canvas/FoodRationing/Slider 1", "click Canvas/Calendar/EndTurnButton", "key " + Play.Key("Confirm"), "wait 6");
        Assert.Empty(Village.Instance.Villagers);
        Play.Do("click Canvas/GameOver/MainMenuButton");
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void TheMenuKeyOpensTheMenuWhenInputIsAllowedAndRestartAndNextLevelLoadTheirScenes()
    {
        Play.Load(1);
        Level first = Level.Instance;
        Play.Do("click Canvas/Calendar/EndTurnButton", "key " + Play.Key("Confirm"));
        // During the night the UI takes no input: the key leaves the menu closed.
        Play.Do("key " + Play.Key("Menu"));
        Assert.False(Active("Canvas/EscMenu"));
        Play.Do("wait 6");
        Assert.Equal(1, Level.Instance.turn);
        Play.Do("key " + Play.Key("Menu"));
        Assert.True(Active("Canvas/EscMenu"));

        Play.Do("click Canvas/EscMenu/RestartButton");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.NotSame(first, Level.Instance);
        Assert.Equal(0, Level.Instance.turn);
        Assert.False(Active("Canvas/EscMenu"));

        Play.Do("key " + Play.Key("Menu"), "click Canvas/EscMenu/NextLevelButton");
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Assert.IsType<ScenarioLevel>(Level.Instance);
    }
}
