using UnityEngine;

/// <summary>
/// The scenes of the build settings, by index, as the host registers them with the engine.
/// </summary>
public static class Scenes
{
    public static void RegisterAll()
    {
        Engine.RegisterScene(0, "MainMenu", MainMenuScene.Build);
        Engine.RegisterScene(1, "SandboxLevel", LevelScene.BuildSandbox);
        Engine.RegisterScene(2, "ScenarioLevel", LevelScene.BuildScenario);
        Engine.RegisterScene(3, "DeveloperTest", LevelScene.BuildDeveloper);
    }
}
