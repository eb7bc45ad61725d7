using System;
using System.IO;
using System.Linq;
using Jalmeria;
using Jalmeria.Village;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Village = Jalmeria.Village.Village;

/// <summary>
/// Drives the example as its input does: a scene loaded on the engine stand-in, then input
/// commands (example/Commands.cs) as a player would type them.
/// </summary>
public static class Play
{
    /// <summary>
    /// Starts the game on a scene, with a persistent data folder of its own unless one is given
    /// (the same folder again is a restart).
    /// </summary>
    public static string Load(int scene, string dataPath = null)
    {
        dataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "village-game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dataPath);
        // The run before ends first, in its own folder (what it writes as it quits stays there).
        Engine.Reset();
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataPath);
        // No test asks the real version server (scene 0's new-version check): unless a test points
        // it at a server of its own, it asks a loopback port where nothing answers, as offline.
        if (Environment.GetEnvironmentVariable("UNITY_WWW_REDIRECT") == null)
            Environment.SetEnvironmentVariable("UNITY_WWW_REDIRECT", "https://itch.io/api/1/x/wharf=http://127.0.0.1:1");
        // A new start of the program: the scripts' statics as they start.
        typeof(Jalmeria.Localization.LocalizedUIText).GetField("firstUpdate", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, true);
        Scenes.RegisterAll();
        SceneManager.LoadScene(scene);
        Engine.Step();
        return dataPath;
    }

    /// <summary>
    /// Runs input command lines; returns what they printed.
    /// </summary>
    public static string Do(params string[] lines)
    {
        StringWriter output = new StringWriter();
        foreach (string line in lines)
            Commands.Run(line, output);
        return output.ToString();
    }

    /// <summary>
    /// The key bound to an input name.
    /// </summary>
    public static KeyCode Key(string inputName)
    {
        return RebindableData.Instance.GetCurrentKeys().Find(k => k.inputName == inputName).input;
    }

    /// <summary>
    /// Switches the level's storms off (a sandbox scene loaded).
    /// </summary>
    public static void NoStorms()
    {
        ((SandboxLevel)Level.Instance).stormDatas = new SandboxLevel.StormData[0];
    }

    /// <summary>
    /// The end-turn button, the Confirm key on the dialog (in scene 1 two villagers are homeless
    /// beside a free bed), then the night.
    /// </summary>
    public static void EndTurn()
    {
        Do("click Canvas/Calendar/EndTurnButton", "key " + Key("Confirm"), "wait 6");
    }

    /// <summary>
    /// The path of the map's cell (i, j).
    /// </summary>
    public static string Cell(int i, int j)
    {
        return "LevelMap/Cells/Column_" + i + "/Cell_" + i + "_" + j;
    }

    /// <summary>
    /// The text shown by the Text at that path.
    /// </summary>
    public static string Text(string path)
    {
        return Engine.Find(path).GetComponent<Text>().text;
    }

    /// <summary>
    /// The village's villager of that name.
    /// </summary>
    public static Villager Villager(string name)
    {
        return Village.Instance.Villagers.Find(v => v.name == name);
    }

    /// <summary>
    /// How many of that item the village has in stock.
    /// </summary>
    public static int Quantity(string itemName)
    {
        return Village.Instance.GetItemInstances().Where(x => x.Item.name == itemName).Sum(x => x.Quantity);
    }
}

/// <summary>
/// A test class whose tests fail when the engine logged an exception of the game's code while
/// they ran (what the engine logs goes to standard error).
/// </summary>
public abstract class FailsOnLoggedExceptions : IDisposable
{
    private readonly TextWriter standardError = Console.Error;
    private readonly StringWriter errors = new StringWriter();

    protected FailsOnLoggedExceptions()
    {
        Console.SetError(errors);
    }

    public void Dispose()
    {
        Console.SetError(standardError);
        Assert.DoesNotContain("Exception", errors.ToString());
    }
}
