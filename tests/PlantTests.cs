using System.Collections.Generic;
using System.Linq;
using Jalmeria;
using Jalmeria.Map;
using Jalmeria.Map.Plant;
using Jalmeria.Map.Renderer;
using Jalmeria.Recipe;
using Jalmeria.UI.Tab.Content;
using Jalmeria.Village;
using UnityEngine;
using Xunit;
using Village = Jalmeria.Village.Village;

/// <summary>
/// Planting from the plant tab and growth over the turns (issue 11). The scene has 2 berry seeds
/// in the warehouse, a young berry bush at (3,6) (a berry bush 2 turns after it appeared), turned
/// soil at (4,5), (5,4), (5,5) (the only cells planted by hand), grass elsewhere, and compost at
/// (6,1). Planting takes 2 h, doubled for the unskilled (Aldo 4 h, Berta 2 h).
/// </summary>
public class PlantTests
{
    private const string Tab = "Canvas/TabSelector/BottomParchment/Tabs/PlantTab";
    private const string Recipe = Tab + "/Content/SelectedRecipe";

    private static void Open()
    {
        Play.Load(1);
        Play.NoStorms();
        Play.Do("click Canvas/TabSelector/TabButtons/PlantTabButton");
    }

    private static void PlantAt(int i, int j, string button = "")
    {
        Play.Do("enter " + Play.Cell(i, j), "click " + Play.Cell(i, j) + button, "exit " + Play.Cell(i, j));
    }

    private static void SelectVillager(int row)
    {
        Play.Do("click Canvas/TopBar/VillagerSelector", "click Canvas/TopParchment/VillagerList/Content/VillagerListItem(Clone)#" + row);
    }

    /// <summary>
    /// The entities other than terrain on the cell, ghosts included.
    /// </summary>
    private static List<MapEntity> At(int i, int j)
    {
        return Village.Instance.levelMap.ListMapEntitiesWithComponent<MapEntity>()
            .Where(e => e.positionOnMap == new Vector2I(i, j) && e.GetComponent<TerrainRenderer>() == null && !e.MarkedForDestroy)
            .ToList();
    }

    private static string NamesAt(int i, int j)
    {
        return string.Join(",", At(i, j).Select(e => e.name + (e.ghost ? "(ghost)" : "")));
    }

    private static string Message()
    {
        return Play.Text(Recipe + "/Message");
    }

    private static int Seeds()
    {
        return Play.Quantity("BerrySeed");
    }

    [Fact]
    public void ASeedPlantedOnTurnedSoilGrowsIntoABerryBushTwoTurnsLater()
    {
        Open();
        Play.Do("enter " + Play.Cell(4, 5));
        Assert.Equal("YoungBerryBush(ghost)", NamesAt(4, 5));

        Play.Do("click " + Play.Cell(4, 5), "exit " + Play.Cell(4, 5));
        Assert.Equal("YoungBerryBush", NamesAt(4, 5));
        Assert.Equal(6, Play.Villager("Aldo").actionTime);
        Assert.Equal(1, Seeds());
        Assert.Contains("\"1/1\"", Play.Do("show " + Recipe + "/Materials"));
        Assert.Equal("Ready to plant.", Message());
        Play.Do("wait 5");
        Assert.Equal(1, Seeds());
        Assert.Equal("YoungBerryBush", NamesAt(4, 5));

        Play.EndTurn();
        Assert.Equal("YoungBerryBush", NamesAt(4, 5));
        Play.EndTurn();
        Assert.Equal(2, Level.Instance.turn);
        Assert.Equal("BerryBush", NamesAt(4, 5));
        // The scene's young bush, there from turn 0, has grown too.
        Assert.Equal("BerryBush", NamesAt(3, 6));
    }

    [Fact]
    public void CanPlantRefusesTheUnskilledTheTiredAndPlainGrass()
    {
        Open();
        Villager aldo = Play.Villager("Aldo");
        SkillRequirement requirement = Engine.Find(Tab + "/Content").GetComponent<PlantTabContent>().defaultSkillRequirement;

        requirement.minLevel = 1;
        PlantAt(4, 5);
        Assert.Equal("Not skilled enough.", Message());
        requirement.minLevel = 0;

        aldo.actionTime = 3;
        PlantAt(4, 5);
        Assert.Equal("Not enough time.", Message());
        aldo.actionTime = 10;

        // The ghost shows on grass (fertile enough for the bush), but grass is not turned soil.
        Play.Do("enter " + Play.Cell(3, 4));
        Assert.Equal("YoungBerryBush(ghost)", NamesAt(3, 4));
        Play.Do("click " + Play.Cell(3, 4), "exit " + Play.Cell(3, 4));
        Assert.Equal("The soil is not fertile enough.", Message());
        Assert.Equal("", NamesAt(3, 4));

        // A right press may drag the map: it plants nothing.
        PlantAt(4, 5, " right");

        Assert.Equal("", NamesAt(4, 5));
        Assert.Equal(10, aldo.actionTime);
        Assert.Equal(2, Seeds());
    }

    [Fact]
    public void TwoSeedsPlantTwiceThenTheTabRefusesForWantOfSeed()
    {
        Open();
        SelectVillager(2);
        Villager berta = Play.Villager("Berta");

        PlantAt(4, 5);
        // The planted cell takes no second plant (no ghost there).
        PlantAt(4, 5);
        PlantAt(5, 5);
        Assert.Equal(6, berta.actionTime);
        Assert.Equal(0, Seeds());
        Assert.Contains("\"0/1\"", Play.Do("show " + Recipe + "/Materials"));

        PlantAt(5, 4);
        Assert.Equal("Not enough Berry seed.", Message());
        Assert.Equal("", NamesAt(5, 4));
        Assert.Equal(6, berta.actionTime);
        Play.Do("wait 5");
        Assert.Equal("YoungBerryBush", NamesAt(4, 5));
        Assert.Equal("YoungBerryBush", NamesAt(5, 5));
    }

    [Fact]
    public void TheGhostShowsOnlyOnFreeFertileGroundAndGoesWithTheTab()
    {
        Open();
        Play.Do("enter " + Play.Cell(3, 6));
        Assert.Equal("YoungBerryBush", NamesAt(3, 6));
        Play.Do("exit " + Play.Cell(3, 6), "enter " + Play.Cell(7, 2));
        Assert.DoesNotContain("YoungBerryBush", NamesAt(7, 2));
        Play.Do("exit " + Play.Cell(7, 2), "enter " + Play.Cell(5, 5));
        Assert.Equal("YoungBerryBush(ghost)", NamesAt(5, 5));

        Play.Do("click " + Tab + "/Button", "wait 1");
        Assert.False(Engine.Find(Tab + "/Content").activeInHierarchy);
        Assert.Equal("", NamesAt(5, 5));
    }

    [Fact]
    public void CompostTurnsTheGrassAroundItIntoSoilThatTakesSeeds()
    {
        Open();
        PlantAt(6, 2);
        Assert.Equal("The soil is not fertile enough.", Message());

        Play.EndTurn();
        Assert.Equal(1.5f, PlantUtil.GetFertility(Engine.Find(Play.Cell(6, 2)).GetComponent<MapCell>()));
        Play.EndTurn();
        MapCell cell = Engine.Find(Play.Cell(6, 2)).GetComponent<MapCell>();
        Assert.True(PlantUtil.CanManuallyPlantOnCell(cell));
        Assert.Equal(2f, PlantUtil.GetFertility(cell));

        PlantAt(6, 2);
        Assert.Equal("YoungBerryBush", NamesAt(6, 2));
        Assert.Equal(1, Seeds());
    }
}
