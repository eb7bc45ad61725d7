using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The host's part: registers the scenes, loads scene 0 (or the index given as argument), then
/// runs the input commands read from standard input until its end, `quit` or Application.Quit.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        int sceneIndex = 0;
        if (args.Length > 0 && !int.TryParse(args[0], out sceneIndex))
        {
            Console.Error.WriteLine("usage: dotnet run --project example [-- <scene index>]");
            return 2;
        }
        Scenes.RegisterAll();
        SceneManager.LoadScene(sceneIndex);
        Engine.Step();

        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0)
                continue;
            Console.WriteLine("> " + line.Trim());
            if (!Commands.Run(line, Console.Out))
                break;
        }
        if (Engine.QuitRequested)
            Console.WriteLine("(the game quit)");
        return 0;
    }
}
