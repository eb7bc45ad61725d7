// The level scenes: the buildings. A building is a MapEntity made of BuildingElementInstance
// children (floors and walls, each a BuildingElement with its element entity and graphics), built
// by a ConstructiveProcess; the Database lists the building prefabs by group, and the map holds one
// finished building of each kind.
using System.Collections.Generic;
using Jalmeria;
using Jalmeria.Building;
using Jalmeria.Building.Constraint;
using Jalmeria.Item.Material;
using Jalmeria.Map;
using Jalmeria.Map.Graphics;
using Jalmeria.Map.Physics;
using Jalmeria.Map.Renderer;
using Jalmeria.Recipe;
using UnityEngine;
using static SceneKit;
using Building = Jalmeria.Building.Building;
using PhysicsFloorPart = Jalmeria.Map.Physics.Physics.FloorPartEnum;

public static partial class LevelScene
{
    private static ConstructiveProcess buildingProcess, machineryProcess, equipmentProcess;
    private static BuildingElement floorElement, wallElement, wallDamagedElement, roofElement;
    private static GameObject landConstraint;
    private static MapEntity rubble1x1Prefab, rubble2x2Prefab;

    // Building prefabs (what the build tab offers) and the kind components read through them.
    private static Building hutPrefab, warehouseBuildingPrefab, workshopBuildingPrefab, fishingHutPrefab, farmPrefab;
    private static Workshop workshopPrefab;

    private static void BuildBuildingPrefabs()
    {
        rubble1x1Prefab = SavablePrefab(GroundEntity("Rubble1x1"), "Rubble1x1");
        rubble2x2Prefab = SavablePrefab(NewEntity("Rubble2x2", 2, 2, 1, Spaces(0, PhysicsFloorPart.Ground | PhysicsFloorPart.Center)), "Rubble2x2");
        MultiCellRenderer rubbleRenderer = rubble2x2Prefab.gameObject.AddComponent<MultiCellRenderer>();
        rubbleRenderer.graphics = MultiCellGraphics("Rubble2x2", 2, 2, "Rubble2x2");
        rubbleRenderer.onFadeInCompleted = new UnityEngine.Events.UnityEvent();

        // A building's materials: one line per part of its process (quantities come from the
        // elements); the bars of each part add the chosen material's attribute to a base.
        buildingProcess = ProcessPrefab("BuildingProcess", ConstructiveProcess.ConstructiveProcessType.Building, 2,
            new string[] { "Frame", "Walls" },
            new AttributeCalculations[]
            {
                Calculations("Strength", 1, 1),
                Calculations("Insulation", 1, 0),
            },
            MaterialByCategory(woodCategory, 0), MaterialByCategory(stoneCategory, 0));
        machineryProcess = ProcessPrefab("MachineryProcess", ConstructiveProcess.ConstructiveProcessType.Machinery, 1,
            new string[] { "Machinery" }, new AttributeCalculations[] { Calculations("Strength", 1), Calculations("Insulation", 0) },
            MaterialByCategory(woodCategory, 0));
        equipmentProcess = ProcessPrefab("EquipmentProcess", ConstructiveProcess.ConstructiveProcessType.Equipment, 0,
            new string[] { "Equipment" }, new AttributeCalculations[] { Calculations("Strength", 0), Calculations("Insulation", 1) },
            MaterialByCategory(woodCategory, 0));

        // Elements: a floor (used in the site), a wall (damaged when the structure falls) and a
        // roof on the second floor; quantities are per material line of the building process.
        floorElement = ElementPrefab("Floor", buildingProcess, new float[] { 1, 0 }, 1, true, null);
        wallDamagedElement = ElementPrefab("WallDamaged", buildingProcess, new float[] { 1, 1 }, 1, false, null);
        wallElement = ElementPrefab("Wall", buildingProcess, new float[] { 1, 1 }, 1, false, wallDamagedElement);
        roofElement = ElementPrefab("Roof", buildingProcess, new float[] { 1, 0 }, 1, false, null);

        landConstraint = Make("LandConstraint");
        landConstraint.AddComponent<NoWaterConstraint>();
        landConstraint.AddComponent<ReferenceAltitudeConstraint>();
        landConstraint.AddComponent<WalkableNeighbourConstraint>();
        Prefab(landConstraint);

        hutPrefab = SavablePrefab(Hut(), "Hut");
        warehouseBuildingPrefab = SavablePrefab(WarehouseBuilding(), "Warehouse");
        workshopBuildingPrefab = SavablePrefab(WorkshopBuilding(), "Workshop");
        workshopPrefab = workshopBuildingPrefab.GetComponent<Workshop>();
        fishingHutPrefab = SavablePrefab(FishingHut(), "FishingHut");
        farmPrefab = SavablePrefab(Farm(), "Farm");
        foreach (Building prefab in new Building[] { hutPrefab, warehouseBuildingPrefab, workshopBuildingPrefab, fishingHutPrefab, farmPrefab })
        {
            prefab.prefab = prefab;
        }

        BuildingList buildingList = Prefab(Make<BuildingList>("BuildingList"));
        buildingList.groups = new BuildingGroup[]
        {
            new BuildingGroup { name = "Housing", icon = Sprite("BuildingGroupHousing"), buildings = new Building[] { hutPrefab } },
            new BuildingGroup { name = "Storage", icon = Sprite("BuildingGroupStorage"), buildings = new Building[] { warehouseBuildingPrefab } },
            new BuildingGroup { name = "Production", icon = Sprite("BuildingGroupProduction"), buildings = new Building[] { workshopBuildingPrefab, fishingHutPrefab, farmPrefab } },
        };
        database.buildingList = buildingList;
    }

    /// <summary>
    /// The calculation of one attribute for each material line: a base amount plus the chosen
    /// material's value of that attribute.
    /// </summary>
    private static AttributeCalculations Calculations(string attributeName, params int[] amounts)
    {
        Jalmeria.Craft.AttributeCalculation[] calculations = new Jalmeria.Craft.AttributeCalculation[amounts.Length];
        for (int i = 0; i < amounts.Length; i++)
        {
            calculations[i] = new Jalmeria.Craft.AttributeCalculation { amount = amounts[i], addMaterialAttribute = true };
        }
        return new AttributeCalculations { attributeName = attributeName, calculations = calculations };
    }

    private static ConstructiveProcess ProcessPrefab(string name, ConstructiveProcess.ConstructiveProcessType type, int windResistance, string[] partNames, AttributeCalculations[] attributeCalculations, params MaterialRequirement[] requirements)
    {
        ConstructiveProcess process = Make<ConstructiveProcess>(name);
        process.type = type;
        process.materialRequirements = requirements;
        process.names = partNames;
        process.globalImage = Sprite(name);
        process.images = new Sprite[partNames.Length];
        for (int i = 0; i < partNames.Length; i++)
        {
            process.images[i] = Sprite(name + partNames[i]);
        }
        process.attributeCalculations = attributeCalculations;
        process.windResistance = windResistance;
        process.noImageDescriptionKey = "NoImageDescription";
        process.rubbles1x1 = new MapEntity[] { rubble1x1Prefab };
        process.rubbles2x2 = new MapEntity[] { rubble2x2Prefab };
        process.buildingPlacedSound = "event:/Building/Placed";
        process.workOnBuildingSound = "event:/Building/Work";
        process.buildingDestroyedSound = "event:/Building/Destroyed";
        process.buildingRecycledSound = "event:/Building/Recycled";
        return Prefab(process);
    }

    /// <summary>
    /// A building element of one cell: its entity (one per orientation, the same here) draws one
    /// sprite through MultiCellRenderer graphics.
    /// </summary>
    private static BuildingElement ElementPrefab(string name, ConstructiveProcess process, float[] materialQuantities, float requiredTime, bool usedInSite, BuildingElement damagedVersion)
    {
        MapEntity elementEntity = NewEntity(name + "Entity", 1, 1, 1, Spaces(0, PhysicsFloorPart.Ground | PhysicsFloorPart.Center),
            Make<BuildingElementEntity>(name + "Entity"));
        MultiCellRenderer renderer = elementEntity.gameObject.AddComponent<MultiCellRenderer>();
        renderer.graphics = MultiCellGraphics(name, 1, 1, "Element" + name);
        renderer.onFadeInCompleted = new UnityEngine.Events.UnityEvent();
        Prefab(elementEntity);

        BuildingElement element = Make<BuildingElement>(name);
        element.entities = new BuildingElementEntity[] { (BuildingElementEntity)elementEntity };
        element.constructiveProcess = process;
        element.materialQuantities = materialQuantities;
        element.otherRequiredItems = new MaterialRequirement[0];
        element.requiredTime = requiredTime;
        element.usedInSite = usedInSite;
        element.damagedVersion = damagedVersion;
        element.di = new int[4];
        return Prefab(element);
    }

    /// <summary>
    /// A building of width x height cells: a floor and a wall on every cell, a roof on the
    /// first; land constraints everywhere; its structure full.
    /// </summary>
    private static Building NewBuilding(string name, int width, int height, int maxStructure, int maxThermic, SkillRequirement unlockSkillReq)
    {
        GameObject go = Make(name);
        Building building = go.AddComponent<Building>();
        building.physicsModel = go.GetComponent<PhysicsModel>() ?? go.AddComponent<PhysicsModel>();
        building.firstFloor = 1;
        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                AddElement(building, floorElement, i, j, 1);
                AddElement(building, wallElement, i, j, 1);
            }
        }
        AddElement(building, roofElement, 0, 0, 2);
        building.SortElements();
        building.UpdatePhysicsModel(width, height);

        BuildingRenderer renderer = go.AddComponent<BuildingRenderer>();
        renderer.onFadeInCompleted = new UnityEngine.Events.UnityEvent();
        go.AddComponent<MapEntityDescription>();

        building.icon = Sprite("Building" + name);
        building.buildingProcess = buildingProcess;
        building.machineryProcess = machineryProcess;
        building.equipmentProcess = equipmentProcess;
        building.buildingChosenEssences = new MaterialEssence[] { oakEssence, graniteEssence };
        building.requiredBuildTime = BuildingUtility.GetRequiredBuildTime(building);
        // A prefab is a site not yet worked on; PlaceBuilding finishes the scene's copies.
        building.spentBuildTime = 0;
        building.maxStructure = maxStructure;
        building.maxThermic = maxThermic;
        building.currentStructure = maxStructure;
        building.unlockSkillReq = unlockSkillReq;
        building.constraints = new GameObjectArray[width];
        for (int i = 0; i < width; i++)
        {
            building.constraints[i].values = new GameObject[height];
            for (int j = 0; j < height; j++)
            {
                building.constraints[i][j] = landConstraint;
            }
        }
        return building;
    }

    private static void AddElement(Building building, BuildingElement element, int i, int j, int floor)
    {
        BuildingElementInstance instance = Make<BuildingElementInstance>(element.name + "_" + i + "_" + j, building.gameObject);
        instance.buildingElement = element;
        instance.relativePosition = new Vector2I(i, j);
        instance.floor = floor;
        instance.orientation = 0;
    }

    private static Building Hut()
    {
        Building building = NewBuilding("Hut", 1, 1, 3, 6, null);
        Dwelling dwelling = building.gameObject.AddComponent<Dwelling>();
        dwelling.villagers = new Jalmeria.Village.Villager[2];
        dwelling.comfort = 1;
        return building;
    }

    private static Building WarehouseBuilding()
    {
        Building building = NewBuilding("Warehouse", 2, 2, 4, 4, null);
        Warehouse warehouse = building.gameObject.AddComponent<Warehouse>();
        // Two slots on each of the four cells.
        warehouse.storageSlots = new StorageSlot[8];
        for (int i = 0; i < warehouse.storageSlots.Length; i++)
        {
            warehouse.storageSlots[i] = new StorageSlot();
        }
        return building;
    }

    private static Building WorkshopBuilding()
    {
        Building building = NewBuilding("Workshop", 1, 1, 3, 4, new SkillRequirement { skill = crafting, minLevel = 0 });
        building.gameObject.AddComponent<Workshop>().itemGroup = toolGroup;
        return building;
    }

    private static Building FishingHut()
    {
        Building building = NewBuilding("FishingHut", 1, 1, 2, 2, new SkillRequirement { skill = fishing, minLevel = 0 });
        FishingBuilding fishingBuilding = AddFarming<FishingBuilding>(building, fish, 1, fishing, "event:/Building/Fish");
        fishingBuilding.fishZoneTypes = new FishZoneType[] { SeaFishZone() };
        fishingBuilding.probabilities = new float[] { 0.6f };
        return building;
    }

    private static FishZoneType seaFishZone;

    /// <summary>
    /// The sea's fishing zone: it gives fish.
    /// </summary>
    private static FishZoneType SeaFishZone()
    {
        if (seaFishZone == null)
        {
            seaFishZone = Make<FishZoneType>("SeaFishZone");
            seaFishZone.fishedItem = fish.MapEntity.GetComponent<ItemOnMap>();
            Prefab(seaFishZone);
        }
        return seaFishZone;
    }

    private static Building Farm()
    {
        Building building = NewBuilding("Farm", 1, 1, 2, 2, new SkillRequirement { skill = farming, minLevel = 1 });
        AddFarming<FarmingBuilding>(building, berries, 2, farming, "event:/Building/Farm");
        return building;
    }

    /// <summary>
    /// What makes a building farm (the fishing hut fishes the same way): the product of an
    /// iteration, the skill it asks for (from level 0), its sound.
    /// </summary>
    private static T AddFarming<T>(Building building, Jalmeria.Item.Item product, int quantity, Jalmeria.Village.Skill skill, string sound) where T : FarmingBuilding
    {
        T farmingBuilding = building.gameObject.AddComponent<T>();
        farmingBuilding.farmProducts = new HarvestProduct[] { new HarvestProduct { itemEntity = product.MapEntity.GetComponent<ItemOnMap>(), quantity = quantity } };
        farmingBuilding.skillRequirement = new SkillRequirement { skill = skill, minLevel = 0 };
        farmingBuilding.farmSound = sound;
        return farmingBuilding;
    }

    /// <summary>
    /// A scene copy of a building prefab (built by the same factory), placed at (i, j).
    /// </summary>
    private static Building PlaceBuilding(Building scenePrefabCopy, Building prefab, int i, int j)
    {
        scenePrefabCopy.prefab = prefab;
        scenePrefabCopy.spentBuildTime = scenePrefabCopy.requiredBuildTime;
        Identified(scenePrefabCopy, prefab.GetComponent<Jalmeria.Save.PrefabIdentifier>().id);
        return Place(scenePrefabCopy, i, j);
    }
}
