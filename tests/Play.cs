using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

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
        dataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "jalmeria-tests", Guid.NewGuid().ToString("N"));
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
}
