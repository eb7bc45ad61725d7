// The level scenes (1: sandbox, 2: scenario), built in code as Unity would load them from the
// scene file: the game's singletons with their serialized references, the map, the villagers, the
// buildings and the UI, with the prefabs they instantiate kept outside the scene.
// This file: the roots and the scene-wide objects. The other LevelScene.*.cs files hold the data
// (items, skills, recipes: LevelScene.Data.cs), the map (LevelScene.Map.cs) and the UI
// (LevelScene.UI.cs, LevelScene.Tabs.cs).
using System.Collections.Generic;
using Jalmeria;
using Jalmeria.Audio;
using Jalmeria.Map;
using Jalmeria.Save;
using Jalmeria.Storm;
using Jalmeria.UI;
using Jalmeria.UI.MapUI;
using Jalmeria.Village;
using Jalmeria.Village.Manager;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Village = Jalmeria.Village.Village;
using static SceneKit;

public static partial class LevelScene
{
    // The objects of the scene being built, shared between the partial files while it is built.
    private static Level level;
    private static Village village;
    private static GameConstants gameConstants;
    private static InteractionManager interactionManager;
    private static ScreenManager screenManager;
    private static MainCamera mainCamera;
    private static CameraLimits cameraLimits;
    private static AudioManager audioManager;
    private static LevelMap levelMap;
    private static UIOnMapManager uiOnMapManager;
    private static GameObject canvas;

    /// <summary>
    /// Scene 1: the level with a SandboxLevel (storms and rafts after random delays).
    /// </summary>
    public static void BuildSandbox()
    {
        Build(true);
    }

    /// <summary>
    /// Scene 2: the same level with a ScenarioLevel (storm and event set for each turn).
    /// </summary>
    public static void BuildScenario()
    {
        Build(false);
    }

    private static void Build(bool sandbox)
    {
        // The objects of a scene built before (the statics of these files) are not this scene's.
        foreach (System.Reflection.FieldInfo field in typeof(LevelScene).GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic))
        {
            if (!field.IsInitOnly && !field.IsLiteral)
            {
                field.SetValue(null, null);
            }
        }

        // Roots in the order of the scene file: Awake runs in this order, and FoodRationingSlider
        // (on the Canvas) reads the Village in its Awake.
        MakeGlobalControl(PrefabDictionary());
        MakeRebindableData();
        MakeLocalizationManager();
        BuildGameConstants();
        BuildDatabase();
        BuildLevel(sandbox);
        interactionManager = Make<InteractionManager>("InteractionManager");
        screenManager = Make<ScreenManager>("ScreenManager");
        BuildCamera();
        BuildAudio();
        BuildMap();
        BuildStorms();
        BuildVillage();
        uiOnMapManager = Make<UIOnMapManager>("UIOnMap");
        BuildUI();

        if (!sandbox)
        {
            BuildScenarioEvents((ScenarioLevel)level);
        }
    }

    private static void BuildGameConstants()
    {
        gameConstants = Make<GameConstants>("GameConstants");
        gameConstants.villagerMaxActionTimePerTurn = 10;
        gameConstants.maxAltitudeDiffToBuild = 22;
        gameConstants.maxAltitudeDiffToWalk = 22;
        gameConstants.defaultSpriteMaterial = Asset<Material>("DefaultSprite");
        gameConstants.defaultEntityMaterial = Asset<Material>("DefaultEntity");
        gameConstants.markedEntityMaterial = Asset<Material>("MarkedEntity");
        gameConstants.grayedSpriteMaterial = Asset<Material>("GrayedSprite");
        gameConstants.grayedSpriteAlphaMaterial = Asset<Material>("GrayedSpriteAlpha");
        gameConstants.ghostBuildingMaterial = Asset<Material>("GhostBuilding");
        gameConstants.invalidBuildingMaterial = Asset<Material>("InvalidBuilding");
        gameConstants.validBuildingMaterial = Asset<Material>("ValidBuilding");
        gameConstants.selectedUIOnMapMaterial = Asset<Material>("SelectedUIOnMap");
        // Indexed by the food eaten (0 to the highest ration, 2) and by the dwelling's comfort
        // (0 for the homeless to 2).
        gameConstants.feedTimeProductionPercentages = new float[] { 0.4f, 0.7f, 1f };
        gameConstants.feedHealthModificators = new float[] { -0.35f, -0.1f, 0.1f };
        gameConstants.restTimeProductionPercentages = new float[] { 0.6f, 0.8f, 1f };
        gameConstants.restHealthModificators = new float[] { -0.1f, 0f, 0.1f };
        gameConstants.unskilledTimeMultiplier = 2f;
        gameConstants.restIcons = new Sprite[] { Sprite("RestIcon0"), Sprite("RestIcon1"), Sprite("RestIcon2") };
        gameConstants.insufficientMaterialQuantityMessage = "InsufficientMaterialQuantity";
        gameConstants.toolStrengthMultiplier = 2;
        gameConstants.buildingAlwaysRecycledPercentage = 0.25f;
        gameConstants.buildingRecycledAccordingToStructPercentage = 0.5f;
        gameConstants.RecycleBuildingTimeFactor = 0.5f;
        // Indexed by the fisher's whole skill level.
        gameConstants.FishingSkillFactors = new float[] { 0.5f, 1f, 1.5f, 2f };
        // The highest skill level: the level names go from 0 (Apprentice) to 2 (Expert).
        gameConstants.maxLevel = 2;
    }

    private static void BuildLevel(bool sandbox)
    {
        GameObject levelObject = Make("Level");
        if (sandbox)
        {
            SandboxLevel sandboxLevel = levelObject.AddComponent<SandboxLevel>();
            // A storm every 2 to 4 turns, a raft every 3 to 5 turns.
            sandboxLevel.minStormDelay = 2;
            sandboxLevel.maxStormDelay = 4;
            sandboxLevel.minRaftDelay = 3;
            sandboxLevel.maxRaftDelay = 5;
            sandboxLevel.newcomersList = Make("Newcomers", levelObject);
            sandboxLevel.stormDatas = new SandboxLevel.StormData[0];
            level = sandboxLevel;
        }
        else
        {
            ScenarioLevel scenarioLevel = levelObject.AddComponent<ScenarioLevel>();
            scenarioLevel.stormByTurn = new AbstractStorm[0];
            scenarioLevel.eventByTurn = new UnityEvent[0];
            level = scenarioLevel;
        }
        level.levelStartEvent = new UnityEvent();
        level.debugStartEvent = new UnityEvent();
    }

    /// <summary>
    /// The scenario's turns: what happens at the start of each turn (index = the new turn) and
    /// the storm of each night (index = the turn that ends).
    /// </summary>
    private static void BuildScenarioEvents(ScenarioLevel scenarioLevel)
    {
        UnityEvent[] events = new UnityEvent[4];
        for (int i = 0; i < events.Length; i++)
        {
            events[i] = new UnityEvent();
        }
        // The morning of the third turn: a message; of the fourth: Aldo warns of the tornado.
        events[2].AddListener(() => infoDialog.Open("ScenarioTurn3Message"));
        events[3].AddListener(() => villagerDialogPanel.SetSpeakingVillager(aldo));
        events[3].AddListener(() => villagerDialogPanel.SetText("ScenarioTurn4Message"));
        scenarioLevel.eventByTurn = events;

        // The first tree cut: a message (a harvest event of the harvest tool).
        UnityEvent firstTreeCut = new UnityEvent();
        firstTreeCut.AddListener(() => infoDialog.Open("ScenarioFirstTreeMessage"));
        harvestTool.harvestEvents = new HarvestEvent[]
        {
            new HarvestEvent { onlyNthTime = 1, harvestable = treePrefab.GetComponent<Jalmeria.Recipe.Harvestable>(), onHarvest = firstTreeCut },
        };
    }

    private static void BuildCamera()
    {
        GameObject cameraObject = Make("MainCamera");
        cameraObject.transform.localPosition = new Vector3(0, -176, -10);
        cameraObject.AddComponent<Animator>();
        Camera camera = cameraObject.AddComponent<Camera>();
        cameraObject.AddComponent<MapRaycaster>();
        cameraObject.AddComponent<OutlineEffect.OutlineEffect>();
        mainCamera = cameraObject.AddComponent<MainCamera>();
        mainCamera.centerCameraDuration = 0.5f;
        mainCamera.material = Asset<Material>("NightEffect");
        mainCamera.moveSpeed = 600;
        mainCamera.mainCamera = camera;
        mainCamera.screenManager = screenManager;

        // The world around the 8x8 map (cells 88 x 44, the map's top corner at the origin).
        cameraLimits = Make<CameraLimits>("CameraLimits");
        cameraLimits.transform.localPosition = new Vector3(0, -176, 0);
        cameraLimits.width = 2400;
        cameraLimits.height = 1600;
        mainCamera.worldLimits = cameraLimits;
    }

    private static void BuildAudio()
    {
        GameObject audioObject = Make("AudioManager");
        audioManager = audioObject.AddComponent<AudioManager>();
        audioManager.dayMusic = Make("DayMusic", audioObject);
        audioManager.seaWavesSound = Inactive(Make("SeaWaves", audioObject));
        audioManager.fallingTreeSound = "event:/Map/FallingTree";
        audioManager.dropToolSound = "event:/UI/DropTool";
        audioManager.calendarStartSound = "event:/UI/CalendarStart";
        audioManager.calendarStopSound = "event:/UI/CalendarStop";
    }

    private static void BuildVillage()
    {
        GameObject villageObject = Make("Village");
        village = villageObject.AddComponent<Village>();
        village.levelMap = levelMap;
        village.foodRationing = 2;

        GameObject managers = Make("Managers", villageObject);
        village.mapInteractionManager = Make<MapInteractionManager>("MapInteractionManager", managers);
        village.windManager = Make<WindManager>("WindManager", managers);
        village.windManager.windParticleSystem = Inactive(Make("WindParticles", village.windManager.gameObject)).AddComponent<ParticleSystem>();
        village.windManager.leafParticleSystem = Inactive(Make("LeafParticles", village.windManager.gameObject)).AddComponent<ParticleSystem>();
        village.stockManager = Make<StockManager>("StockManager", managers);
        village.unlocksManager = Make<UnlocksManager>("UnlocksManager", managers);
        village.eventReportManager = Make<EventReportManager>("EventReportManager", managers);
        village.crittersManager = Make<CrittersManager>("CrittersManager", managers);
        // Rabbits come out on the grass now and then.
        CrittersManager.CritterData rabbits = new CrittersManager.CritterData();
        rabbits.mapEntityPrefab = RabbitPrefab();
        rabbits.validTerrain = grassPrefab.GetComponent<PrefabIdentifier>();
        rabbits.appearanceMinDelay = 20;
        rabbits.appearanceMaxDelay = 40;
        village.crittersManager.crittersData = new CrittersManager.CritterData[] { rabbits };
        BuildMapTools(Make("MapTools", villageObject));

        village.aliveVillagerList = Make("Villagers", villageObject);
        village.deadVillagerList = Make("DeadVillagers", villageObject);
        BuildVillagers();
    }
}
