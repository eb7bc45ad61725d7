// The level scenes: the game data that the Database and the scripts reference (prefabs out of the
// scene): skills, tool categories, item groups, materials, items with their map entities, craft
// recipes, and the villagers.
using System.Collections.Generic;
using Jalmeria;
using Jalmeria.Item;
using Jalmeria.Item.Material;
using Jalmeria.Item.Tool;
using Jalmeria.Map;
using Jalmeria.Map.Physics;
using Jalmeria.Recipe;
using Jalmeria.Village;
using UnityEngine;
using static SceneKit;
using Item = Jalmeria.Item.Item;
using PhysicsFloorPart = Jalmeria.Map.Physics.Physics.FloorPartEnum;

public static partial class LevelScene
{
    private static Database database;

    // Skills
    private static Skill woodcutting, mining, gathering, fishing, farming, crafting, building;
    // Tool categories
    private static ToolCategory axeCategory, pickaxeCategory;
    // Item groups
    private static ItemGroup foodGroup, materialGroup, toolGroup, seedGroup;
    // Materials
    private static MaterialGroup woodMaterialGroup, stoneMaterialGroup;
    private static MaterialCategory woodCategory, stoneCategory;
    private static MaterialEssence oakEssence, pineEssence, graniteEssence;
    // Items
    private static Item berries, fish, oakWood, pineWood, stone, axe, pickaxe, berrySeed, cord;
    // Craft recipes
    private static CraftRecipe axeRecipe, pickaxeRecipe, cordRecipe;

    private static void BuildDatabase()
    {
        database = Make<Database>("Database");

        // Skills and the tools they need.
        axeCategory = ToolCategoryPrefab("Axe");
        pickaxeCategory = ToolCategoryPrefab("Pickaxe");
        woodcutting = SkillPrefab("Woodcutting", axeCategory);
        mining = SkillPrefab("Mining", pickaxeCategory);
        gathering = SkillPrefab("Gathering", null);
        fishing = SkillPrefab("Fishing", null);
        farming = SkillPrefab("Farming", null);
        crafting = SkillPrefab("Crafting", null);
        building = SkillPrefab("Building", null);
        gameConstants.recycleBuildingSkillRequirement = new SkillRequirement { skill = building, minLevel = 0 };

        // Item groups.
        foodGroup = Prefab(Make<ItemGroup>("Food"));
        materialGroup = Prefab(Make<ItemGroup>("Material"));
        toolGroup = Prefab(Make<ItemGroup>("Tool"));
        seedGroup = Prefab(Make<ItemGroup>("Seed"));

        // Materials: wood (oak, pine) and stone (granite), each with strength and insulation.
        MaterialAttribute strength = Prefab(Make<MaterialAttribute>("Strength"));
        MaterialAttribute insulation = Prefab(Make<MaterialAttribute>("Insulation"));
        woodMaterialGroup = Prefab(Make<MaterialGroup>("Wood"));
        woodMaterialGroup.attributes = new MaterialAttribute[] { strength, insulation };
        stoneMaterialGroup = Prefab(Make<MaterialGroup>("Stone"));
        stoneMaterialGroup.attributes = new MaterialAttribute[] { strength, insulation };
        woodCategory = Prefab(Make<MaterialCategory>("Wood"));
        woodCategory.group = woodMaterialGroup;
        stoneCategory = Prefab(Make<MaterialCategory>("Stone"));
        stoneCategory.group = stoneMaterialGroup;
        oakEssence = EssencePrefab("Oak", woodMaterialGroup, 2, 1);
        pineEssence = EssencePrefab("Pine", woodMaterialGroup, 1, 2);
        graniteEssence = EssencePrefab("Granite", stoneMaterialGroup, 3, 1);

        // Items, each with the map entity that holds it in storage.
        berries = ItemPrefab("Berries", foodGroup);
        berries.gameObject.AddComponent<Food>();
        fish = ItemPrefab("Fish", foodGroup);
        fish.gameObject.AddComponent<Food>();
        oakWood = MaterialItemPrefab("OakWood", woodCategory, oakEssence);
        pineWood = MaterialItemPrefab("PineWood", woodCategory, pineEssence);
        stone = MaterialItemPrefab("Stone", stoneCategory, graniteEssence);
        axe = ToolItemPrefab("StoneAxe", axeCategory, 5);
        pickaxe = ToolItemPrefab("StonePickaxe", pickaxeCategory, 5);
        berrySeed = ItemPrefab("BerrySeed", seedGroup);
        // A part that the pickaxe needs, crafted (none in stock).
        cord = ItemPrefab("Cord", materialGroup);

        ItemList itemList = Prefab(Make<ItemList>("ItemList"));
        itemList.items = new List<Item> { berries, fish, oakWood, pineWood, stone, axe, pickaxe, berrySeed, cord };
        database.itemList = itemList;

        VillagerList villagerList = Prefab(Make<VillagerList>("VillagerList"));
        villagerList.villagers = new List<Villager>();
        database.villagerList = villagerList;

        // Buildings and the recipes that need them come with the map (LevelScene.Buildings.cs).
        BuildBuildingPrefabs();
        BuildCraftRecipes();
    }

    private static ToolCategory ToolCategoryPrefab(string name)
    {
        ToolCategory category = Make<ToolCategory>(name);
        category.iconOK = Sprite("ToolOK" + name);
        category.iconOKLight = Sprite("ToolOKLight" + name);
        category.iconKO = Sprite("ToolKO" + name);
        category.iconKOLight = Sprite("ToolKOLight" + name);
        return Prefab(category);
    }

    private static Skill SkillPrefab(string name, ToolCategory requireTool)
    {
        Skill skill = Make<Skill>(name);
        skill.icon = Sprite("Skill" + name);
        skill.requireTool = requireTool;
        // Savable: the villagers' known skills are saved by their prefab id.
        return SavablePrefab(skill, "Skill" + name);
    }

    private static MaterialEssence EssencePrefab(string name, MaterialGroup group, float strength, float insulation)
    {
        MaterialEssence essence = Make<MaterialEssence>(name);
        essence.group = group;
        essence.attributeValues = new float[] { strength, insulation };
        // Savable: a building's chosen essences are saved by their prefab id.
        return SavablePrefab(essence, "Essence" + name);
    }

    /// <summary>
    /// An item and its map entity (ItemOnMap, quantity 1), linked both ways; the entity is a
    /// savable prefab under the item's name.
    /// </summary>
    private static Item ItemPrefab(string name, ItemGroup group)
    {
        Item item = Make<Item>(name);
        item.icon = Sprite("Item" + name);
        item.group = group;
        item.encumbering = 1;
        Prefab(item);

        MapEntity entity = ItemEntity(name);
        ItemOnMap itemOnMap = entity.GetComponent<ItemOnMap>();
        itemOnMap.Item = item;
        SavablePrefab(entity, name);
        return item;
    }

    /// <summary>
    /// The map entity of an item stack: one cell, it takes no space (it lies on a storage cell).
    /// </summary>
    private static MapEntity ItemEntity(string name)
    {
        MapEntity entity = NewEntity(name, 1, 1, 1, new PhysicalSpace[0]);
        AddSingleSprite(entity, "Stack" + name, 2);
        ItemOnMap itemOnMap = entity.gameObject.AddComponent<ItemOnMap>();
        itemOnMap.quantity = 1;
        return entity;
    }

    private static Item MaterialItemPrefab(string name, MaterialCategory category, MaterialEssence essence)
    {
        Item item = ItemPrefab(name, materialGroup);
        Jalmeria.Item.Material.Material material = item.gameObject.AddComponent<Jalmeria.Item.Material.Material>();
        material.category = category;
        material.essence = essence;
        return item;
    }

    private static Item ToolItemPrefab(string name, ToolCategory category, int maxUses)
    {
        Item item = ItemPrefab(name, toolGroup);
        Tool tool = item.gameObject.AddComponent<Tool>();
        tool.category = category;
        tool.timeFactor = 0.5f;
        ToolInstance toolInstance = item.MapEntity.gameObject.AddComponent<ToolInstance>();
        toolInstance.maxUses = maxUses;
        toolInstance.remainingUses = maxUses;
        return item;
    }

    /// <summary>
    /// A stack of the item as the scene holds it (a copy of the item's entity with a quantity).
    /// </summary>
    private static ItemOnMap ItemStack(Item item, int quantity)
    {
        MapEntity entity = Identified(ItemEntity(item.name), item.name);
        ToolInstance prefabToolInstance = item.MapEntity.GetComponent<ToolInstance>();
        if (prefabToolInstance != null)
        {
            ToolInstance toolInstance = entity.gameObject.AddComponent<ToolInstance>();
            toolInstance.maxUses = prefabToolInstance.maxUses;
            toolInstance.remainingUses = prefabToolInstance.remainingUses;
        }
        ItemOnMap itemOnMap = entity.GetComponent<ItemOnMap>();
        // Set through the field: the scene copy does not take the item's link to its entity.
        Set(itemOnMap, "item", item);
        itemOnMap.quantity = quantity;
        return itemOnMap;
    }

    private static void BuildCraftRecipes()
    {
        axeRecipe = CraftRecipePrefab("StoneAxe", axe, 3, crafting, 0,
            MaterialByCategory(woodCategory, 2), MaterialByItem(stone, 1));
        pickaxeRecipe = CraftRecipePrefab("StonePickaxe", pickaxe, 4, crafting, 1,
            MaterialByCategory(woodCategory, 1), MaterialByItem(stone, 2), MaterialByItem(cord, 1));
        // Not a tool, and made by hand: no workshop.
        cordRecipe = Make<CraftRecipe>("Cord");
        cordRecipe.icon = cord.icon;
        cordRecipe.requiredTime = 2;
        cordRecipe.skillRequirement = new SkillRequirement { skill = crafting, minLevel = 0 };
        cordRecipe.materialRequirements = new MaterialRequirement[] { MaterialByCategory(woodCategory, 1) };
        cordRecipe.product = new CraftProduct { item = cord, quantity = 1 };
        cordRecipe.workshopRequirement = new WorkshopRequirement();
        cordRecipe.craftSound = "event:/Craft/Cord";
        Prefab(cordRecipe);

        CraftRecipeList recipeList = Prefab(Make<CraftRecipeList>("ToolRecipes"));
        recipeList.groups = new CraftRecipeGroup[]
        {
            new CraftRecipeGroup { name = "Tools", recipes = new CraftRecipe[] { axeRecipe, pickaxeRecipe } },
            new CraftRecipeGroup { name = "Parts", recipes = new CraftRecipe[] { cordRecipe } },
        };
        database.craftRecipeLists = new CraftRecipeList[] { recipeList };
    }

    private static CraftRecipe CraftRecipePrefab(string name, Item product, int time, Skill skill, int minLevel, params MaterialRequirement[] requirements)
    {
        ToolCraftRecipe recipe = Make<ToolCraftRecipe>(name);
        recipe.icon = product.icon;
        recipe.requiredTime = time;
        recipe.skillRequirement = new SkillRequirement { skill = skill, minLevel = minLevel };
        recipe.materialRequirements = requirements;
        recipe.product = new CraftProduct { item = product, quantity = 1 };
        recipe.workshopRequirement = new WorkshopRequirement { workshopPrefab = workshopPrefab };
        recipe.craftSound = "event:/Craft/" + name;
        // A tool's strength: one point per material line plus the chosen material's strength.
        int[] amounts = new int[requirements.Length];
        for (int i = 0; i < amounts.Length; i++)
        {
            amounts[i] = 1;
        }
        recipe.attributeCalculations = new AttributeCalculations[] { Calculations("Strength", amounts) };
        return Prefab(recipe);
    }

    private static MaterialRequirement MaterialByCategory(MaterialCategory category, int quantity)
    {
        return new MaterialRequirement { referenceItem = false, category = category, quantity = quantity };
    }

    private static MaterialRequirement MaterialByItem(Item item, int quantity)
    {
        return new MaterialRequirement { referenceItem = true, item = item, quantity = quantity };
    }

    /// <summary>
    /// A villager of the scene: his skills, his state, his sprites.
    /// </summary>
    private static Villager MakeVillager(string name, GameObject parent, bool isMale, params KnownSkill[] skills)
    {
        Villager villager = Make<Villager>(name, parent);
        villager.isMale = isMale;
        villager.knownSkills = skills;
        villager.healthPercentage = 1;
        villager.feedPercentage = 1;
        villager.restPercentage = 1;
        villager.mapSprite = Sprite("VillagerMap" + name);
        villager.image = Sprite("Villager" + name);
        villager.portrait = Sprite("Portrait" + name);
        return villager;
    }

    private static KnownSkill Known(Skill skill, float progress)
    {
        return new KnownSkill { skill = skill, progress = progress };
    }

    private static Villager aldo, berta, carlo;

    /// <summary>
    /// The villager's figure on the map (VillagerOnMap), standing on one cell.
    /// </summary>
    private static VillagerOnMap VillagerFigure(Villager villager)
    {
        MapEntity entity = NewEntity("Villager" + villager.name, 1, 1, 1, Spaces(0, PhysicsFloorPart.Center));
        AddSingleSprite(entity, "VillagerMap" + villager.name, 3);
        VillagerOnMap villagerOnMap = entity.gameObject.AddComponent<VillagerOnMap>();
        villagerOnMap.Villager = villager;
        villager.VillagerOnMap = villagerOnMap;
        return villagerOnMap;
    }

    private static void PlaceVillager(Villager villager, int i, int j)
    {
        Place(Identified(VillagerFigure(villager), "VillagerOnMap" + villager.name), i, j);
    }

    /// <summary>
    /// A villager of the scene and his savable prefab (the same villager, out of the scene, with
    /// his figure's prefab), both under the id "Villager" + name.
    /// </summary>
    private static Villager SceneVillager(string name, GameObject parent, bool isMale, params KnownSkill[] skills)
    {
        Villager prefab = SavablePrefab(MakeVillager(name, null, isMale, skills), "Villager" + name);
        SavablePrefab(VillagerFigure(prefab), "VillagerOnMap" + name);
        return Identified(MakeVillager(name, parent, isMale, CopySkills(skills)), "Villager" + name);
    }

    private static KnownSkill[] CopySkills(KnownSkill[] skills)
    {
        KnownSkill[] copy = new KnownSkill[skills.Length];
        for (int i = 0; i < skills.Length; i++)
        {
            copy[i] = Known(skills[i].skill, skills[i].progress);
        }
        return copy;
    }

    private static void BuildVillagers()
    {
        GameObject alive = village.aliveVillagerList;
        aldo = SceneVillager("Aldo", alive, true, Known(woodcutting, 1.5f), Known(building, 1f), Known(crafting, 0.8f));
        berta = SceneVillager("Berta", alive, false, Known(gathering, 1f), Known(farming, 1.2f), Known(fishing, 0.3f), Known(mining, 0.5f));
        carlo = SceneVillager("Carlo", alive, true, Known(fishing, 1f), Known(mining, 1f));
        database.villagerList.villagers.AddRange(new Villager[] { aldo, berta, carlo });
        // Aldo sleeps in the hut's second bed; its first bed is free, Berta and Carlo are homeless.
        hut.villagers[1] = aldo;

        // Where each villager stands on the map.
        PlaceVillager(aldo, 4, 4);
        PlaceVillager(berta, 3, 5);
        PlaceVillager(carlo, 6, 3);

        SandboxLevel sandboxLevel = level as SandboxLevel;
        if (sandboxLevel != null)
        {
            Villager dario = SceneVillager("Dario", sandboxLevel.newcomersList, true, Known(building, 0.5f));
            Villager elsa = SceneVillager("Elsa", sandboxLevel.newcomersList, false, Known(crafting, 1f));
            database.villagerList.villagers.AddRange(new Villager[] { dario, elsa });
        }
    }
}
