// The level scenes: the sea along the south-east edge (water entities over sunken sand, a shoal
// of fish), the raft that brings newcomers in the sandbox level, and the storms of both levels.
using System.Collections.Generic;
using Jalmeria;
using Jalmeria.Map;
using Jalmeria.Map.Animation;
using Jalmeria.Map.Graphics;
using Jalmeria.Map.Physics;
using Jalmeria.Map.Renderer;
using Jalmeria.Recipe;
using Jalmeria.Storm;
using UnityEngine;
using UnityEngine.Events;
using static SceneKit;
using PhysicsFloorPart = Jalmeria.Map.Physics.Physics.FloorPartEnum;

public static partial class LevelScene
{
    /// <summary>
    /// The sea bed lies one step below the land; its water comes up to the land's level.
    /// </summary>
    private const int SEA_DEPTH = 22;

    private static MapEntity waterPrefab;

    private static GameObject CoastWave(string name)
    {
        GameObject wave = Make(name);
        wave.AddComponent<SpriteRenderer>().sprite = Sprite(name);
        return Prefab(wave);
    }

    /// <summary>
    /// A water entity of one cell: it fills the underwater floor, drawn by WaterRenderer.
    /// </summary>
    private static MapEntity Water()
    {
        MapEntity entity = NewEntity("Water", 1, 1, 0, Spaces(0, PhysicsFloorPart.Ground | PhysicsFloorPart.Center));
        WaterRenderer renderer = entity.gameObject.AddComponent<WaterRenderer>();
        renderer.height = SEA_DEPTH;
        renderer.waterMaterial = waterMaterial;
        renderer.oneBlockSprites = new Sprite[] { Sprite("Water1"), Sprite("Water2"), Sprite("Water3") };
        renderer.twoBlocksBottomSprites = new Sprite[] { Sprite("WaterBottom") };
        renderer.greatHeightTopSprite = Sprite("WaterTop");
        renderer.coastWaveN = coastWaves[0];
        renderer.coastWaveS = coastWaves[1];
        renderer.coastWaveE = coastWaves[2];
        renderer.coastWaveW = coastWaves[3];
        renderer.onFadeInCompleted = new UnityEvent();
        return entity;
    }

    private static Material waterMaterial;
    private static GameObject[] coastWaves;

    /// <summary>
    /// Puts water over the sunken cells (their terrain is already there).
    /// </summary>
    private static void BuildSea()
    {
        waterMaterial = Asset<Material>("Water");
        coastWaves = new GameObject[] { CoastWave("CoastWaveN"), CoastWave("CoastWaveS"), CoastWave("CoastWaveE"), CoastWave("CoastWaveW") };
        waterPrefab = SavablePrefab(Water(), "Water");
        for (int i = 0; i < MAP_SIZE; i++)
        {
            for (int j = 0; j < MAP_SIZE; j++)
            {
                if (IsWater(i, j))
                {
                    Place(Identified(Water(), "Water"), i, j);
                }
            }
        }
        SavablePrefab(FishShoal(), "FishShoal");
        Place(Identified(FishShoal(), "FishShoal"), MAP_SIZE - 1, 6);
    }

    private static SimpleRendererGraphics FishGraphics(string direction)
    {
        return SkinGraphics("Fish" + direction);
    }

    /// <summary>
    /// A shoal of fish resting in the sea: fished by hand (fishing) for fish.
    /// </summary>
    private static MapEntity FishShoal()
    {
        GameObject go = Make("FishShoal");
        Fish shoal = go.AddComponent<Fish>();
        NewEntity("FishShoal", 1, 1, 0, Spaces(0, PhysicsFloorPart.Center), shoal);
        shoal.path = new Vector2I[] { new Vector2I(0, 0), new Vector2I(0, -2) };
        shoal.useRelativePath = true;
        // It swims two cells up the coast and back, from its start.
        shoal.goOnStart = true;
        shoal.speed = 0.5f;
        FishRenderer renderer = go.AddComponent<FishRenderer>();
        renderer.nwGraphics = FishGraphics("NW");
        renderer.neGraphics = FishGraphics("NE");
        renderer.swGraphics = FishGraphics("SW");
        renderer.seGraphics = FishGraphics("SE");
        renderer.zIndex = 8;
        renderer.fish = shoal;
        renderer.keepBelowSurface = true;
        renderer.onFadeInCompleted = new UnityEvent();
        shoal.fishRenderer = renderer;
        go.AddComponent<MapEntityDescription>();
        AddHarvestable(shoal, fishing, 0, 2, null, Product(fish, 2));
        return shoal;
    }

    // ----- The raft (sandbox level) -----

    /// <summary>
    /// The raft that brings newcomers: it floats from the north end of the sea to the beach.
    /// </summary>
    private static RaftRenderer RaftPrefab()
    {
        GameObject graphicsObject = Make("Graphics_Raft");
        RaftRendererGraphics graphics = graphicsObject.AddComponent<RaftRendererGraphics>();
        Make<SpriteRenderer>("Raft", graphicsObject).sprite = Sprite("Raft");
        SpriteRenderer passenger0 = Make<SpriteRenderer>("Passenger0", graphicsObject);
        passenger0.sprite = Sprite("RaftPassenger0");
        SpriteRenderer passenger1 = Make<SpriteRenderer>("Passenger1", graphicsObject);
        passenger1.sprite = Sprite("RaftPassenger1");
        graphics.villagerSpriteRenderers = new SpriteRenderer[] { passenger0, passenger1 };
        Prefab(graphicsObject);

        MapEntity entity = NewEntity("Raft", 1, 1, 1, new PhysicalSpace[0]);
        RaftRenderer renderer = entity.gameObject.AddComponent<RaftRenderer>();
        renderer.graphics = graphics;
        renderer.useAllSprites = true;
        renderer.zIndex = 2;
        renderer.villagers = new Jalmeria.Village.Villager[0];
        renderer.onFadeInCompleted = new UnityEvent();
        MovingOnWater moving = entity.gameObject.AddComponent<MovingOnWater>();
        moving.speed = 1.5f;
        moving.onDestinationReached = new UnityEvent();
        moving.movingSound = "event:/Map/Raft";
        return SavablePrefab(renderer, "Raft");
    }

    // ----- Storms -----

    private static WindStorm MakeWindStorm(GameObject parent, string name, int damage, int direction)
    {
        WindStorm storm = Make<WindStorm>(name, parent);
        storm.windDamage = damage;
        storm.windSound = "event:/Storm/Wind";
        storm.direction = direction;
        storm.windSpeedMultiplier = 1;
        return storm;
    }

    /// <summary>
    /// The tornado's map entity: it crosses the map along its path, its sprite animated (the
    /// "disappear" trigger at the end).
    /// </summary>
    private static MapEntity TornadoEntityPrefab()
    {
        GameObject graphicsObject = Make("Graphics_Tornado");
        graphicsObject.AddComponent<SimpleRendererGraphics>();
        graphicsObject.AddComponent<Animator>().runtimeAnimatorController = Asset<RuntimeAnimatorController>("Tornado");
        Make<SpriteRenderer>("Skin0", graphicsObject).sprite = Sprite("Tornado");
        Prefab(graphicsObject);

        MapEntity entity = NewEntity("Tornado", 1, 1, 1, new PhysicalSpace[0]);
        SimpleRenderer renderer = entity.gameObject.AddComponent<SimpleRenderer>();
        renderer.graphics = graphicsObject.GetComponent<SimpleRendererGraphics>();
        renderer.zIndex = 5;
        renderer.onFadeInCompleted = new UnityEvent();
        MovingOnGround moving = entity.gameObject.AddComponent<MovingOnGround>();
        moving.speed = 2;
        // Sets off on its Start, once Tornado.Execute has given it its path.
        moving.goOnStart = true;
        return Prefab(entity);
    }

    private static Tornado MakeTornado(GameObject parent, string name)
    {
        Tornado tornado = Make<Tornado>(name, parent);
        tornado.tornadoEntityPrefab = tornadoEntityPrefab;
        tornado.sound = "event:/Storm/Tornado";
        tornado.windDamage = 4;
        // A small map: a short crossing of 3 or 4 cells in steps of 2, so that the path (which goes
        // on outward until its budget is spent) never leaves the 8x8 map.
        tornado.minDuration = 3;
        tornado.maxDuration = 5;
        tornado.segmentMinLength = 2;
        tornado.segmentMaxLength = 3;
        return tornado;
    }

    private static MapEntity tornadoEntityPrefab;

    /// <summary>
    /// The storms of the level, under "Level/Storms": a gale, a wind storm and a tornado.
    /// </summary>
    private static void BuildStorms()
    {
        tornadoEntityPrefab = TornadoEntityPrefab();
        GameObject storms = Make("Storms", level.gameObject);
        WindStorm gale = MakeWindStorm(storms, "Gale", 2, 1);
        WindStorm windStorm = MakeWindStorm(storms, "WindStorm", 4, -1);
        Tornado tornado = MakeTornado(storms, "Tornado");

        SandboxLevel sandboxLevel = level as SandboxLevel;
        if (sandboxLevel != null)
        {
            sandboxLevel.stormDatas = new SandboxLevel.StormData[]
            {
                new SandboxLevel.StormData { storm = gale, minTurn = 0, maxTurn = 100 },
                new SandboxLevel.StormData { storm = windStorm, minTurn = 3, maxTurn = 100 },
                new SandboxLevel.StormData { storm = tornado, minTurn = 5, maxTurn = 100 },
            };
            sandboxLevel.raftRendererPrefab = RaftPrefab();
            sandboxLevel.raftStartPos = new Vector2I(MAP_SIZE - 1, 0);
            sandboxLevel.raftDestPos = new Vector2I(MAP_SIZE - 1, 4);
        }
        else
        {
            // The storm of each night, by the turn that ends: a wind storm after the second day, a
            // tornado after the fourth.
            ((ScenarioLevel)level).stormByTurn = new AbstractStorm[] { null, windStorm, null, tornado };
        }
    }
}
