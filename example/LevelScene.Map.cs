// The level scenes: the map. An 8x8 LevelMap ("Cells/Column_i/Cell_i_j", as LevelMap.GetCell reads
// them, and "Entities"), a terrain entity on every cell, and the entities that the jobs use, added
// to the map as the map editor leaves them in the scene (one CellElement per covered cell).
using System.Collections.Generic;
using Jalmeria.Map;
using Jalmeria.Map.Graphics;
using Jalmeria.Map.Physics;
using Jalmeria.Map.Plant;
using Jalmeria.Map.Renderer;
using Jalmeria.Recipe;
using Jalmeria.Save;
using Jalmeria.Village;
using UnityEngine;
using static SceneKit;
using PhysicsFloorPart = Jalmeria.Map.Physics.Physics.FloorPartEnum;

public static partial class LevelScene
{
    public const int MAP_SIZE = 8;

    private static Dictionary<string, GameObject> graphicsPrefabs;
    private static SavablePrefabDictionary prefabDictionary;

    /// <summary>
    /// The prefab dictionary that saves and loads use (GlobalControl.prefabDictionary); filled as
    /// the savable prefabs are made.
    /// </summary>
    private static SavablePrefabDictionary PrefabDictionary()
    {
        graphicsPrefabs = new Dictionary<string, GameObject>();
        // The dictionary is one asset for the whole game: when a GlobalControl is kept from the
        // scene before (it destroys this scene's one), its dictionary takes this scene's prefabs.
        if (GlobalControl.Instance != null && GlobalControl.Instance.prefabDictionary != null)
        {
            prefabDictionary = GlobalControl.Instance.prefabDictionary;
            if (prefabDictionary.prefabDictionary == null)
            {
                prefabDictionary.prefabDictionary = new SavablePrefabDictionary.DictionaryOfStringAndGameObject();
            }
            return prefabDictionary;
        }
        prefabDictionary = Make<SavablePrefabDictionary>("SavablePrefabDictionary");
        prefabDictionary.prefabDictionary = new SavablePrefabDictionary.DictionaryOfStringAndGameObject();
        Prefab(prefabDictionary);
        return prefabDictionary;
    }

    /// <summary>
    /// Makes the object a savable prefab: a PrefabIdentifier with its id, listed in the prefab
    /// dictionary, out of the scene.
    /// </summary>
    private static T SavablePrefab<T>(T component, string id) where T : Component
    {
        PrefabIdentifier identifier = component.GetComponent<PrefabIdentifier>();
        if (identifier == null)
        {
            identifier = component.gameObject.AddComponent<PrefabIdentifier>();
        }
        identifier.id = id;
        prefabDictionary.prefabDictionary[id] = component.gameObject;
        return Prefab(component);
    }

    /// <summary>
    /// A scene copy of an entity built by a factory: the same id as its prefab.
    /// </summary>
    private static T Identified<T>(T component, string id) where T : Component
    {
        component.gameObject.AddComponent<PrefabIdentifier>().id = id;
        return component;
    }

    /// <summary>
    /// A map entity of width x height cells whose every cell holds the given spaces (relative to
    /// firstFloor).
    /// </summary>
    private static MapEntity NewEntity(string name, int width, int height, int firstFloor, PhysicalSpace[] spaces, MapEntity entityComponent = null)
    {
        GameObject go = entityComponent == null ? Make(name) : entityComponent.gameObject;
        MapEntity entity = entityComponent ?? go.AddComponent<MapEntity>();
        PhysicsModel physicsModel = go.GetComponent<PhysicsModel>() ?? go.AddComponent<PhysicsModel>();
        physicsModel.Init(width, height);
        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                physicsModel.SetSpacesAt(i, j, (PhysicalSpace[])spaces.Clone());
            }
        }
        entity.physicsModel = physicsModel;
        entity.firstFloor = firstFloor;
        return entity;
    }

    private static PhysicalSpace[] Spaces(int floor, PhysicsFloorPart part)
    {
        return new PhysicalSpace[] { new PhysicalSpace { floor = floor, part = part } };
    }

    /// <summary>
    /// The shared graphics prefab of one skin (SimpleRendererGraphics with one child holding a
    /// SpriteRenderer), as SimpleRenderer instantiates it.
    /// </summary>
    private static SimpleRendererGraphics SkinGraphics(string spriteName)
    {
        GameObject graphics;
        if (!graphicsPrefabs.TryGetValue(spriteName, out graphics))
        {
            graphics = Make("Graphics_" + spriteName);
            graphics.AddComponent<SimpleRendererGraphics>();
            Make<SpriteRenderer>("Skin0", graphics).sprite = Sprite(spriteName);
            Prefab(graphics);
            graphicsPrefabs.Add(spriteName, graphics);
        }
        return graphics.GetComponent<SimpleRendererGraphics>();
    }

    /// <summary>
    /// A renderer drawing one sprite (one skin) on the entity's middle cell.
    /// </summary>
    private static SimpleRenderer AddSingleSprite(MapEntity entity, string spriteName, float zIndex = 0)
    {
        SimpleRenderer renderer = entity.gameObject.AddComponent<SimpleRenderer>();
        renderer.graphics = SkinGraphics(spriteName);
        renderer.zIndex = zIndex;
        renderer.onFadeInCompleted = new UnityEngine.Events.UnityEvent();
        return renderer;
    }

    /// <summary>
    /// Multi-cell graphics (MultiCellRendererGraphics: one column per i, one cell per j, one
    /// sprite in each) of the given size, every sprite named spriteName.
    /// </summary>
    private static MultiCellRendererGraphics MultiCellGraphics(string name, int width, int height, string spriteName)
    {
        MultiCellRendererGraphics graphics = Make<MultiCellRendererGraphics>("Graphics_" + name);
        graphics.Width = width;
        graphics.Height = height;
        foreach (MultiCellRendererGraphicsSprite sprite in graphics.GetComponentsInChildren<MultiCellRendererGraphicsSprite>(true))
        {
            sprite.GetComponent<SpriteRenderer>().sprite = Sprite(spriteName);
        }
        return Prefab(graphics);
    }

    /// <summary>
    /// Adds the entity to the map at (i, j) under "Entities", as the map editor does.
    /// </summary>
    private static T Place<T>(T component, int i, int j) where T : Component
    {
        MapEntity entity = component.GetComponent<MapEntity>();
        entity.name = component.name;
        levelMap.AddEntity(entity, i, j, true);
        return component;
    }

    private static void BuildMap()
    {
        GameObject mapObject = Make("LevelMap");
        levelMap = mapObject.AddComponent<LevelMap>();
        levelMap.size = MAP_SIZE;
        levelMap.mapName = "Island";
        GameObject cells = Make("Cells", mapObject);
        Make("Entities", mapObject);

        for (int i = 0; i < MAP_SIZE; i++)
        {
            GameObject column = Make("Column_" + i, cells);
            for (int j = 0; j < MAP_SIZE; j++)
            {
                MapCell cell = Make<MapCell>("Cell_" + i + "_" + j, column);
                cell.Init(i, j, Altitude(i, j));
            }
        }

        BuildTerrainPrefabs();
        for (int i = 0; i < MAP_SIZE; i++)
        {
            for (int j = 0; j < MAP_SIZE; j++)
            {
                if (IsWater(i, j))
                {
                    Place(Identified(Terrain("Sand"), "Sand"), i, j);
                }
                else if (IsDirt(i, j))
                {
                    Place(Identified(GrassWithDirt(), "GrassWithDirt"), i, j);
                }
                else
                {
                    Place(Identified(Grass(), "Grass"), i, j);
                }
            }
        }

        BuildSea();
        BuildMapEntities();
    }

    /// <summary>
    /// The land: flat, one step higher in the north-west corner; the sea bed one step lower.
    /// </summary>
    private static int Altitude(int i, int j)
    {
        if (IsWater(i, j))
        {
            return -SEA_DEPTH;
        }
        return i + j <= 1 ? 22 : 0;
    }

    /// <summary>
    /// A patch of turned soil by the farm, where seeds can be sown by hand.
    /// </summary>
    private static bool IsDirt(int i, int j)
    {
        return (i == 4 || i == 5) && (j == 4 || j == 5) && !(i == 4 && j == 4);
    }

    /// <summary>
    /// The south-east edge is sea (the last column of cells).
    /// </summary>
    private static bool IsWater(int i, int j)
    {
        return i == MAP_SIZE - 1;
    }

    private static MapEntity grassPrefab, grassWithDirtPrefab, sandPrefab;

    private static void BuildTerrainPrefabs()
    {
        grassPrefab = SavablePrefab(Grass(), "Grass");
        grassWithDirtPrefab = SavablePrefab(GrassWithDirt(), "GrassWithDirt");
        sandPrefab = SavablePrefab(Terrain("Sand"), "Sand");
        grassPrefab.GetComponent<Fertilizable>().withDirtPrefab = grassWithDirtPrefab.GetComponent<Fertilizable>();
        grassWithDirtPrefab.GetComponent<Fertilizable>().withoutDirtPrefab = grassPrefab.GetComponent<Fertilizable>();
    }

    /// <summary>
    /// Walkable ground of one cell; terrain fills floor -1 (Physics.FloorEnum.Terrain).
    /// </summary>
    private static MapEntity Terrain(string name)
    {
        MapEntity entity = NewEntity(name, 1, 1, -1, Spaces(0, PhysicsFloorPart.Ground | PhysicsFloorPart.Center));
        TerrainRenderer renderer = entity.gameObject.AddComponent<TerrainRenderer>();
        renderer.skins = new Sprite[] { Sprite(name) };
        renderer.onFadeInCompleted = new UnityEngine.Events.UnityEvent();
        entity.gameObject.AddComponent<WalkableGround>();
        return entity;
    }

    private static MapEntity Grass()
    {
        MapEntity entity = Terrain("Grass");
        Fertilizable fertilizable = entity.gameObject.AddComponent<Fertilizable>();
        fertilizable.fertility = 1;
        if (grassWithDirtPrefab != null)
        {
            fertilizable.withDirtPrefab = grassWithDirtPrefab.GetComponent<Fertilizable>();
        }
        return entity;
    }

    private static MapEntity GrassWithDirt()
    {
        MapEntity entity = Terrain("GrassWithDirt");
        Fertilizable fertilizable = entity.gameObject.AddComponent<Fertilizable>();
        fertilizable.fertility = 2;
        if (grassPrefab != null)
        {
            fertilizable.withoutDirtPrefab = grassPrefab.GetComponent<Fertilizable>();
        }
        return entity;
    }

    /// <summary>
    /// An entity standing on the ground of one cell (floor 1, the cell's centre).
    /// </summary>
    private static MapEntity GroundEntity(string name, string spriteName = null)
    {
        MapEntity entity = NewEntity(name, 1, 1, 1, Spaces(0, PhysicsFloorPart.Ground | PhysicsFloorPart.Center));
        AddSingleSprite(entity, spriteName ?? name, 1);
        entity.gameObject.AddComponent<MapEntityDescription>();
        return entity;
    }

    /// <summary>
    /// A rabbit, the critter of the level: its animation ends its life (CritterDestroyer on its
    /// sprite).
    /// </summary>
    private static MapEntity RabbitPrefab()
    {
        GameObject graphics = Make("Graphics_Rabbit");
        graphics.AddComponent<SimpleRendererGraphics>();
        graphics.AddComponent<Animator>().runtimeAnimatorController = Asset<RuntimeAnimatorController>("Rabbit");
        GameObject skin = Make("Skin0", graphics);
        skin.AddComponent<SpriteRenderer>().sprite = Sprite("Rabbit");
        skin.AddComponent<CritterDestroyer>();
        Prefab(graphics);

        MapEntity entity = NewEntity("Rabbit", 1, 1, 1, new PhysicalSpace[0]);
        SimpleRenderer renderer = entity.gameObject.AddComponent<SimpleRenderer>();
        renderer.graphics = graphics.GetComponent<SimpleRendererGraphics>();
        renderer.zIndex = 4;
        renderer.onFadeInCompleted = new UnityEngine.Events.UnityEvent();
        return SavablePrefab(entity, "Rabbit");
    }

    private static MapEntity stumpPrefab, treePrefab, rockPrefab, berryBushPrefab, youngBerryBushPrefab, pickedBushPrefab;

    private static void BuildEntityPrefabs()
    {
        stumpPrefab = SavablePrefab(Stump(), "Stump");
        pickedBushPrefab = SavablePrefab(PickedBush(), "PickedBush");
        berryBushPrefab = SavablePrefab(BerryBush(), "BerryBush");
        pickedBushPrefab.GetComponent<ChangingWithTime>().replacementEntity = berryBushPrefab;
        youngBerryBushPrefab = SavablePrefab(YoungBerryBush(), "YoungBerryBush");
        AddBushSpawner(berryBushPrefab);
        SavablePrefab(Compost(), "Compost");
        treePrefab = SavablePrefab(Tree(), "Tree");
        rockPrefab = SavablePrefab(Rock(), "Rock");

        // What the plant tab sows: berry seeds give a young berry bush.
        PlantRecipe berryBushRecipe = Make<PlantRecipe>("BerryBush");
        berryBushRecipe.grownUpPlant = berryBushPrefab;
        berryBushRecipe.youngPlant = youngBerryBushPrefab.GetComponent<Jalmeria.Map.Plant.Plant>();
        berryBushRecipe.seedItem = berrySeed;
        berryBushRecipe.requiredTime = 2;
        berryBushRecipe.plantSound = "event:/Map/Plant";
        Prefab(berryBushRecipe);
        plantRecipeList = Make<PlantRecipeList>("Bushes");
        plantRecipeList.recipes = new PlantRecipe[] { berryBushRecipe };
        Prefab(plantRecipeList);
    }

    private static PlantRecipeList plantRecipeList;

    private static Harvestable AddHarvestable(MapEntity entity, Skill skill, int minLevel, int time, MapEntity after, params HarvestProduct[] products)
    {
        Harvestable harvestable = entity.gameObject.AddComponent<Harvestable>();
        harvestable.skillRequirement = new SkillRequirement { skill = skill, minLevel = minLevel };
        harvestable.time = time;
        harvestable.requiredToolUses = 1;
        harvestable.entityAfterExtraction = after;
        harvestable.products = products;
        harvestable.harvestedSound = "event:/Map/Harvested" + entity.name;
        return harvestable;
    }

    private static HarvestProduct Product(Jalmeria.Item.Item item, int quantity)
    {
        return new HarvestProduct { itemEntity = item.MapEntity.GetComponent<ItemOnMap>(), quantity = quantity };
    }

    private static Recyclable AddRecyclable(MapEntity entity, int time, MapEntity after, params RecyclingProduct[] products)
    {
        Recyclable recyclable = entity.gameObject.AddComponent<Recyclable>();
        recyclable.skillRequirement = new SkillRequirement { skill = gathering, minLevel = 0 };
        recyclable.requiredToolUses = 1;
        recyclable.time = time;
        recyclable.entityAfterRecycling = after;
        recyclable.products = products;
        recyclable.recycledSound = "event:/Map/Recycled" + entity.name;
        return recyclable;
    }

    /// <summary>
    /// A tree: cut with an axe (woodcutting) for wood, it falls and leaves a stump; the wind sways
    /// it and storms may fell it. The stump comes from the fall, cut or felled (a harvest that
    /// leaves one too would make two).
    /// </summary>
    private static MapEntity Tree()
    {
        MapEntity entity = GroundEntity("Tree");
        AddHarvestable(entity, woodcutting, 0, 3, null, Product(oakWood, 3));
        Fallable fallable = entity.gameObject.AddComponent<Fallable>();
        fallable.entityAfterFall = stumpPrefab;
        fallable.fallSound = "event:/Map/TreeFall";
        entity.gameObject.AddComponent<AffectedByWind>();
        entity.gameObject.AddComponent<Jalmeria.Storm.DestroyedByTornado>();
        return entity;
    }

    /// <summary>
    /// A stump: recycled for pine wood. Its skin is one object holding two sprites, the stump and
    /// its roots.
    /// </summary>
    private static MapEntity Stump()
    {
        GameObject graphics = Make("Graphics_StumpAndRoots");
        graphics.AddComponent<SimpleRendererGraphics>();
        GameObject skin = Make("Skin0", graphics);
        Make<SpriteRenderer>("Stump", skin).sprite = Sprite("Stump");
        Make<SpriteRenderer>("Roots", skin).sprite = Sprite("StumpRoots");
        Prefab(graphics);

        MapEntity entity = GroundEntity("Stump");
        entity.GetComponent<SimpleRenderer>().graphics = graphics.GetComponent<SimpleRendererGraphics>();
        AddRecyclable(entity, 1, null, new RecyclingProduct { itemEntity = pineWood.MapEntity.GetComponent<ItemOnMap>(), quantity = 1 });
        return entity;
    }

    /// <summary>
    /// A rock: broken with a pickaxe (mining) for stone.
    /// </summary>
    private static MapEntity Rock()
    {
        MapEntity entity = GroundEntity("Rock");
        AddHarvestable(entity, mining, 0, 4, null, Product(stone, 2));
        return entity;
    }

    /// <summary>
    /// A berry bush: picked by hand (gathering) for berries and seeds, it grows back from the
    /// picked bush in 3 turns and sows young bushes around.
    /// </summary>
    private static MapEntity BerryBush()
    {
        MapEntity entity = GroundEntity("BerryBush");
        AddHarvestable(entity, gathering, 0, 2, pickedBushPrefab, Product(berries, 3), Product(berrySeed, 1));
        entity.gameObject.AddComponent<Jalmeria.Map.Plant.Plant>().requiredFertility = 1;
        entity.gameObject.AddComponent<Jalmeria.Storm.DestroyedByTornado>();
        if (youngBerryBushPrefab != null)
        {
            AddBushSpawner(entity);
        }
        return entity;
    }

    /// <summary>
    /// A berry bush sows young bushes on the free fertile cells around it, now and then.
    /// </summary>
    private static void AddBushSpawner(MapEntity bush)
    {
        EntitySpawner spawner = bush.gameObject.AddComponent<EntitySpawner>();
        spawner.spawn = youngBerryBushPrefab;
        spawner.radius = 1.5f;
        spawner.amount = 0.05f;
    }

    /// <summary>
    /// A compost heap: each turn it makes the ground around it more fertile.
    /// </summary>
    private static MapEntity Compost()
    {
        MapEntity entity = GroundEntity("Compost");
        Fertilizer fertilizer = entity.gameObject.AddComponent<Fertilizer>();
        fertilizer.radius = 1.5f;
        fertilizer.maxFertility = 2;
        fertilizer.fertilityStep = 0.5f;
        return entity;
    }

    private static MapEntity PickedBush()
    {
        MapEntity entity = GroundEntity("PickedBush");
        ChangingWithTime change = entity.gameObject.AddComponent<ChangingWithTime>();
        change.delay = 3;
        change.replacementEntity = berryBushPrefab;
        change.code = "Bush";
        AddRecyclable(entity, 1, null);
        return entity;
    }

    /// <summary>
    /// A young berry bush, as planted: it becomes a berry bush after 2 turns.
    /// </summary>
    private static MapEntity YoungBerryBush()
    {
        MapEntity entity = GroundEntity("YoungBerryBush");
        entity.gameObject.AddComponent<Jalmeria.Map.Plant.Plant>().requiredFertility = 1;
        ChangingWithTime change = entity.gameObject.AddComponent<ChangingWithTime>();
        change.delay = 2;
        change.replacementEntity = berryBushPrefab;
        change.code = "Bush";
        return entity;
    }

    private static Jalmeria.Building.Dwelling hut;
    private static Jalmeria.Building.Warehouse warehouse;

    private static void BuildMapEntities()
    {
        BuildEntityPrefabs();

        // One building of each kind, finished.
        warehouse = PlaceBuilding(WarehouseBuilding(), warehouseBuildingPrefab, 2, 2).GetComponent<Jalmeria.Building.Warehouse>();
        hut = PlaceBuilding(Hut(), hutPrefab, 1, 4).GetComponent<Jalmeria.Building.Dwelling>();
        // A second hut, both beds free: housing moves villagers between two dwellings.
        PlaceBuilding(Hut(), hutPrefab, 0, 3);
        // The workshop has lost a point of structure (to repair).
        PlaceBuilding(WorkshopBuilding(), workshopBuildingPrefab, 4, 1).CurrentStructure = 2;
        PlaceBuilding(FishingHut(), fishingHutPrefab, 6, 5);
        PlaceBuilding(Farm(), farmPrefab, 5, 3);

        // What the jobs harvest, plant and recycle.
        // Ten trees: a wind storm fells one fallable in ten.
        foreach (Vector2I position in new Vector2I[]
        {
            new Vector2I(0, 6), new Vector2I(1, 6), new Vector2I(0, 7), new Vector2I(1, 7), new Vector2I(2, 7),
            new Vector2I(3, 7), new Vector2I(4, 7), new Vector2I(5, 7), new Vector2I(6, 7), new Vector2I(6, 6),
        })
        {
            Place(Identified(Tree(), "Tree"), position.x, position.y);
        }
        Place(Identified(Rock(), "Rock"), 5, 6);
        Place(Identified(BerryBush(), "BerryBush"), 2, 6);
        Place(Identified(YoungBerryBush(), "YoungBerryBush"), 3, 6);
        Place(Identified(Stump(), "Stump"), 4, 6);
        Place(Identified(Compost(), "Compost"), 6, 1);

        // The stock, on the warehouse's cells (slot k on cell k, row by row, then again).
        Place(ItemStack(berries, 10), 2, 2);
        Place(ItemStack(fish, 5), 3, 2);
        Place(ItemStack(oakWood, 5), 2, 3);
        Place(ItemStack(stone, 4), 3, 3);
        Place(ItemStack(axe, 1), 2, 2);
        Place(ItemStack(pickaxe, 1), 3, 2);
        Place(ItemStack(berrySeed, 2), 2, 3);
    }
}
