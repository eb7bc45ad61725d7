/*
 * Tests of the repair and recycle tabs on scene 1, whose workshop sits damaged at structure 2 of
 * 3. Each test loads the scene, picks a target on the map through input commands, and checks the
 * tab's message along with the stock, Aldo's action time and the building's state afterwards.
 * Because the class derives from FailsOnLoggedExceptions, a test also fails when the game logs an
 * exception while it runs.
 */
using System.Linq;
using Jalmeria;
using Jalmeria.Building;
using Jalmeria.Map;
using Jalmeria.Map.Renderer;
using Jalmeria.UI.VillagerUI;
using Jalmeria.Village;
using UnityEngine;
using Xunit;
using Building = Jalmeria.Building.Building;
using Village = Jalmeria.Village.Village;

public class RepairRecycleTests : FailsOnLoggedExceptions
{
    /// <summary>
    /// Paths of the tab contents and of the villager list, used to read shown text and to drag
    /// tools.
    /// </summary>
    private const string Tabs = "Canvas/TabSelector/BottomParchment/Tabs";
    private const string Repair = Tabs + "/RepairTab/Content";
    private const string Recycle = Tabs + "/RecycleTab/Content";
    private const string List = "Canvas/TopParchment/VillagerList";
    // The scene's workshop, structure 2 of 3: its wall is damaged (oak wood 1, stone 1, 1 h).
    private const string Workshop = "LevelMap/Cells/Column_4/Cell_4_1";

    /// <summary>
    /// SingleOrDefault gives null once the workshop is recycled, and throws if the map ever held
    /// two workshops.
    /// </summary>
    private static Building WorkshopBuilding()
    {
        return Village.Instance.levelMap.ListMapEntitiesWithComponent<Workshop>().Select(w => w.GetComponent<Building>()).SingleOrDefault();
    }

    /// <summary>
    /// The villager the selector shows. Tests read it as Aldo because scene 1 selects him after
    /// loading.
    /// </summary>
    private static Villager Aldo()
    {
        return VillagerSelector.Instance.SelectedVillager;
    }

    /// <summary>
    /// Scene 1, the repair tab open and the workshop picked on the map.
    /// </summary>
    private static void PickWorkshopToRepair()
    {
        // Reloading gives each caller a fresh scene, which is why tests call WorkshopBuilding
        // again afterwards.
        Play.Load(1);
        Play.Do("click Canvas/TabSelector/TabButtons/RepairTabButton", "click " + Workshop);
        // Fails early if the click picked something other than the workshop.
        Assert.Equal("Workshop", Play.Text(Repair + "/Selection/Name"));
    }

    [Fact]
    public void RepairRestoresFullStructureAndConsumesTheMaterials()
    {
        Play.Load(1);
        Building workshop = WorkshopBuilding();
        Play.Do("click Canvas/TabSelector/TabButtons/RepairTabButton");
        Assert.Equal("Select a damaged building on the map.", Play.Text(Repair + "/NoSelection/Text"));
        // A finished building at full structure is not picked.
        Play.Do("click LevelMap/Cells/Column_1/Cell_1_4");
        // Clicking the full-structure building leaves the tab on its NoSelection panel.
        Assert.False(Engine.Find(Repair + "/Selection").activeInHierarchy);

        Play.Do("click " + Workshop);
        Assert.Equal("Ready to repair.", Play.Text(Repair + "/Selection/Message"));
        Assert.Equal("1 h", Play.Text(Repair + "/Selection/RequiredTime/Text"));
        Assert.Equal(2, workshop.CurrentStructure);
        // The wait lets the one-hour repair play out before the checks.
        Play.Do("click " + Repair + "/Selection/RepairButton", "wait 3");

        Assert.Equal(workshop.maxStructure, workshop.CurrentStructure);
        Assert.All(workshop.GetElementInstances(true), e => Assert.False(e.damaged));
        Assert.False(Utility.IsRepairable(workshop));
        // Worked numbers: action time 10 - 1 h = 9, oak wood 5 - 1 = 4, stone 4 - 1 = 3.
        Assert.Equal(9, Aldo().actionTime);
        Assert.Equal(4, Play.Quantity("OakWood"));
        Assert.Equal(3, Play.Quantity("Stone"));
        Assert.True(InteractionManager.Instance.UIInteractionPermitted);
        // With the only damaged building repaired, the empty-panel text changes to say so.
        Assert.Equal("No building is damaged.", Play.Text(Repair + "/NoSelection/Text"));
    }

    [Fact]
    public void RepairIsRefusedWithTooFewMaterialsOrTooLittleTime()
    {
        PickWorkshopToRepair();
        Building workshop = WorkshopBuilding();
        // The stone has gone elsewhere.
        Village.Instance.GetItemInstances().Single(x => x.Item.name == "Stone").ReduceQuantity(4);
        // The workshop is picked again after the stock change, and the message then names the
        // stone.
        Play.Do("click " + Workshop);
        Assert.Equal("Not enough Stone.", Play.Text(Repair + "/Selection/Message"));
        Play.Do("click " + Repair + "/Selection/RepairButton", "wait 3");
        Assert.Equal(2, workshop.CurrentStructure);
        // Nothing was spent: the time stays at 10 and the oak wood at 5.
        Assert.Equal(10, Aldo().actionTime);
        Assert.Equal(5, Play.Quantity("OakWood"));

        // Materials enough, but no time left.
        PickWorkshopToRepair();
        workshop = WorkshopBuilding();
        // Set after the reload, so the scene's stock of 5 oak wood and 4 stone is back.
        Aldo().actionTime = 0;
        Play.Do("click " + Workshop);
        Assert.Equal("Not enough time.", Play.Text(Repair + "/Selection/Message"));
        Play.Do("click " + Repair + "/Selection/RepairButton", "wait 3");
        Assert.Equal(2, workshop.CurrentStructure);
        Assert.Equal(5, Play.Quantity("OakWood"));
        Assert.Equal(4, Play.Quantity("Stone"));
        // A refused repair still hands UI input back to the player.
        Assert.True(InteractionManager.Instance.UIInteractionPermitted);
    }

    [Fact]
    public void RepairConsumesEachMaterialWhenALineNeedsNone()
    {
        Play.Load(1);
        // The damaged wall needs stone only: the oak line has no row in the tab.
        BuildingElementInstance wall = WorkshopBuilding().GetElementInstances(true).Single(e => e.damaged);
        // Needs 0 oak wood and 2 stone. The selector path needs no #index because only the stone
        // row is shown.
        wall.buildingElement.materialQuantities = new float[] { 0, 2 };
        Play.Do("click Canvas/TabSelector/TabButtons/RepairTabButton", "click " + Workshop);
        // Reads as have/need: 4 stones in stock against 2 needed.
        Assert.Equal("4/2", Play.Text(Repair + "/Selection/Materials/Content/RequiredMaterialSelector(Clone)/RequiredMaterialFrame(Clone)/Quantities/Text"));
        Play.Do("click " + Repair + "/Selection/RepairButton", "wait 3");

        Assert.Equal(5, Play.Quantity("OakWood"));
        // Stone 4 - 2 = 2, and the oak wood is not touched.
        Assert.Equal(2, Play.Quantity("Stone"));
    }

    [Fact]
    public void RecycleReturnsMaterialsAndRemovesTheBuilding()
    {
        Play.Load(1);
        Building workshop = WorkshopBuilding();
        // Aldo takes the axe from the stock: a second slot is free for the two products.
        Play.Do("click Canvas/TopBar/VillagerSelector",
            "drag " + List + "/UnequippedTools/Content/UnequippedToolFrame(Clone)#1 " + List + "/Content/VillagerListItem(Clone)#1/Tool",
            "click Canvas/TopBar/VillagerSelector", "wait 1.5");
        // The enter fills the tab with the workshop's products, and the later click does the
        // recycling.
        Play.Do("click Canvas/TabSelector/TabButtons/RecycleTabButton", "enter " + Workshop);

        // Built in full at structure 2 of 3: 0.25 + 0.5 * 2/3 of oak wood 3 and stone 1; 2 h.
        Assert.Equal("Ready to recycle.", Play.Text(Recycle + "/Selection/Message"));
        Assert.Equal("2 h", Play.Text(Recycle + "/Selection/RequiredTime/Text"));
        // Worked numbers: the factor is 0.25 + 0.5 * 2/3 ≈ 0.583, which gives 3 * 0.583 = 1.75 oak
        // wood (shown as x2) and 0.583 stone (shown as x1).
        Assert.Equal("x2", Play.Text(Recycle + "/Selection/Products/Content/RecyclingProductPanel(Clone)#1/Quantity"));
        Assert.Equal("x1", Play.Text(Recycle + "/Selection/Products/Content/RecyclingProductPanel(Clone)#2/Quantity"));
        Play.Do("click " + Workshop, "wait 4", "exit " + Workshop);

        // Uses == instead of Assert.Null because a destroyed Unity object compares equal to null
        // while the reference itself stays set.
        Assert.True(workshop == null);
        Assert.Null(WorkshopBuilding());
        // Action time 10 - 2 h = 8. Oak wood 5 + 2 = 7, stone 4 + 1 = 5.
        Assert.Equal(8, Aldo().actionTime);
        Assert.Equal(7, Play.Quantity("OakWood"));
        Assert.Equal(5, Play.Quantity("Stone"));
        // The products lie in the storage.
        Assert.True(Village.Instance.stockManager.IsStorageFull());
        Assert.False(Engine.Find(Recycle + "/Selection").activeInHierarchy);
    }

    [Fact]
    public void ARecycledStumpFadesAllItsSpritesThenLeaves()
    {
        Play.Load(1);
        const string stump = "LevelMap/Cells/Column_4/Cell_4_6";
        // Finds the stump among the elements of cell (4, 6) by its name.
        MapEntity entity = Village.Instance.levelMap.GetCell(4, 6).ListElements().Select(e => e.MapEntity).First(e => e.name == "Stump");
        MapEntityRenderer renderer = entity.GetComponent<MapEntityRenderer>();
        // Its skin holds the stump and its roots, one level down.
        Assert.Equal(2, renderer.GetSprites(Village.Instance.levelMap).Count);
        Play.Do("click Canvas/TabSelector/TabButtons/RecycleTabButton", "enter " + stump, "click " + stump);

        // Part way through the fade, both show the entity's alpha; at its end the stump is gone.
        Assert.InRange(renderer.Alpha, 0.1f, 0.9f);
        // Each child sprite must follow the renderer's alpha, not only the top sprite.
        Assert.All(renderer.GetSprites(Village.Instance.levelMap), s => Assert.Equal(renderer.Alpha, s.color.a));
        Play.Do("wait 1.5");
        // After the remaining fade time the entity has been destroyed.
        Assert.True(entity == null);
    }

    [Fact]
    public void ABuildingWithNoBuildTimeRecyclesAsBuiltInFull()
    {
        Play.Load(1);
        // Built at once when placed (0 h spent of 0): it gives back what one built in full does.
        WorkshopBuilding().requiredBuildTime = WorkshopBuilding().spentBuildTime = 0;
        Play.Do("click Canvas/TabSelector/TabButtons/RecycleTabButton", "enter " + Workshop);
        Assert.Equal("x2", Play.Text(Recycle + "/Selection/Products/Content/RecyclingProductPanel(Clone)#1/Quantity"));
        Assert.Equal("x1", Play.Text(Recycle + "/Selection/Products/Content/RecyclingProductPanel(Clone)#2/Quantity"));
    }

    [Fact]
    public void RecycleIsRefusedWithFullStorageOrTooLittleTime()
    {
        Play.Load(1);
        Building workshop = WorkshopBuilding();
        // One slot free for two products.
        Play.Do("click Canvas/TabSelector/TabButtons/RecycleTabButton", "enter " + Workshop);
        // Without the axe moved, only one slot is free, so the two products are refused.
        Assert.Equal("The warehouses are full.", Play.Text(Recycle + "/Selection/Message"));
        Play.Do("click " + Workshop, "wait 4");
        // The click after the refusal leaves the building in place, and no time or material is
        // spent.
        Assert.True(workshop != null);
        Assert.False(workshop.IsRecycled());
        Assert.Equal(10, Aldo().actionTime);
        Assert.Equal(5, Play.Quantity("OakWood"));

        // The pickaxe goes too, but Aldo has only 1 h of the 2.
        Play.Do("exit " + Workshop, "click Canvas/TopBar/VillagerSelector",
            "drag " + List + "/UnequippedTools/Content/UnequippedToolFrame(Clone)#2 " + List + "/Content/VillagerListItem(Clone)#1/Tool",
            "click Canvas/TopBar/VillagerSelector", "wait 1.5");
        // Equipping the pickaxe frees the slot, so time becomes the only thing short: 1 h of the 2
        // h needed.
        Aldo().actionTime = 1;
        Play.Do("enter " + Workshop);
        Assert.Equal("Not enough time.", Play.Text(Recycle + "/Selection/Message"));
        Play.Do("click " + Workshop, "wait 4");
        Assert.True(workshop != null);
        // It is still the same object, neither replaced nor recycled.
        Assert.Same(workshop, WorkshopBuilding());
        Assert.Equal(1, Aldo().actionTime);
        Assert.Equal(5, Play.Quantity("OakWood"));
        Assert.Equal(4, Play.Quantity("Stone"));
    }
}
