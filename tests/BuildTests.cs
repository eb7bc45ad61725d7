/*
 * Drives scene 1 through the Play helper to test building. The build tab is opened, a building is
 * picked from a group, its ghost is hovered and clicked onto a cell, and a villager's time is
 * spent on the site. After that the tests check the map's buildings and hover markers, the stock,
 * the villager's hours and the village's dwellings. PickBuilding does the first part and PlaceHut
 * adds the placing of a hut on (3, 4), so a test can start from either point. Every test begins
 * with Play.Load(1), directly or through one of those helpers.
 */
using System.Collections.Generic;
using System.Linq;
using Jalmeria;
using Jalmeria.Building;
using Jalmeria.Map;
using Jalmeria.UI.Alert;
using Jalmeria.UI.Build;
using Jalmeria.UI.Tab.Content;
using Jalmeria.UI.VillagerUI;
using Jalmeria.Village;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Building = Jalmeria.Building.Building;
using Village = Jalmeria.Village.Village;

public class BuildTests : FailsOnLoggedExceptions
{
    private const string Content = "Canvas/TabSelector/BottomParchment/Tabs/BuildTab/Content";
    /// <summary>
    /// Whichever building the open group lists first: the hut under Housing and the warehouse under
    /// Storage, as the tests below rely on.
    /// </summary>
    private const string FirstBuildingButton = Content + "/Buildings/Content/Small/SmallBuildingButton(Clone)";
    private const string TimeTab = Content + "/SubTabs/TimeTab/Content";

    private static List<Building> Buildings()
    {
        // Ghosts are left out, so the counts compare only placed sites and buildings. The preview
        // that follows the pointer during placement would otherwise add one.
        return Village.Instance.levelMap.ListMapEntitiesWithComponent<Building>().Where(b => !b.ghost).ToList();
    }

    private static int Markers(string name)
    {
        // Marker instances carry a suffix such as "(Clone)", so they are matched by prefix.
        // "InvalidBuildingCell" does not start with "ValidBuildingCell", so the two kinds are
        // counted apart.
        return Village.Instance.levelMap.GetEntitiesParent().GetComponentsInChildren<MapEntity>().Count(e => e.name.StartsWith(name));
    }

    private static string StartSiteMessage()
    {
        return Play.Text(Content + "/SubTabs/MaterialsTab/Content/StartSiteMessage");
    }

    /// <summary>
    /// Scene 1, the build tab open on a group, its first building picked.
    /// </summary>
    private static void PickBuilding(string group)
    {
        Play.Load(1);
        // The order matters: the group buttons sit under the build tab's content, which is shown
        // only once the tab is open, and the building buttons appear only once a group is chosen.
        Play.Do("click Canvas/TabSelector/TabButtons/BuildTabButton", "click " + Content + "/GroupButtons/" + group + "Button",
            "click " + FirstBuildingButton);
    }

    /// <summary>
    /// A hut (wood 3, stone 1, 3 h) placed on the free cell (3, 4); the placement animation run.
    /// </summary>
    private static Building PlaceHut()
    {
        PickBuilding("Housing");
        // The hover comes before the click, as in every placement here; it is what puts the ghost
        // and its markers on the cell.
        Play.Do("enter " + Play.Cell(3, 4), "click " + Play.Cell(3, 4), "wait 3");
        // Single fails the test if the click placed nothing on (3, 4), or placed more than one
        // building there.
        return Buildings().Single(b => b.positionOnMap == new Vector2I(3, 4));
    }

    [Fact]
    public void HutPlacedAndBuiltToTheEnd()
    {
        PickBuilding("Housing");
        int buildingCount = Buildings().Count;
        int dwellingCount = Village.Instance.Dwellings.Count;
        Assert.Equal(5, Play.Quantity("OakWood"));
        Assert.Equal(4, Play.Quantity("Stone"));

        // Hovering a free cell shows the ghost with one valid marker, the rotate key turns it, the
        // click starts the site.
        Play.Do("enter " + Play.Cell(3, 4), "key " + Play.Key("RotateBuilding"));
        Assert.Equal(1, Markers("ValidBuildingCell"));
        Assert.Equal(0, Markers("InvalidBuildingCell"));
        // Read while the choice is still a ghost, before the click; the site must then carry these
        // same values as its maximum structure and thermal values.
        int structure = Engine.Find(Content + "/StructureBar").GetComponent<BuildingStarBar>().Amount;
        int thermal = Engine.Find(Content + "/ThermalBar").GetComponent<BuildingStarBar>().Amount;
        Play.Do("click " + Play.Cell(3, 4), "wait 3");

        Assert.Equal(buildingCount + 1, Buildings().Count);
        Building site = Buildings().Single(b => b.positionOnMap == new Vector2I(3, 4));
        Assert.Equal(0, Markers("ValidBuildingCell"));
        // One press of the rotate key left every element of the placed site at orientation 3.
        Assert.All(site.GetElementInstances(true), e => Assert.Equal(3, e.orientation));
        // The hut's cost traced through the stock: wood 5 - 3 = 2, stone 4 - 1 = 3.
        Assert.Equal(2, Play.Quantity("OakWood"));
        Assert.Equal(3, Play.Quantity("Stone"));
        Assert.Equal(new[] { "Oak", "Granite" }, site.buildingChosenEssences.Select(e => e.name));
        Assert.Equal(structure, site.maxStructure);
        // A new site starts with its structure full.
        Assert.Equal(site.maxStructure, site.CurrentStructure);
        Assert.Equal(thermal, site.maxThermic);
        Assert.Equal(0, site.spentBuildTime);
        Assert.Equal(3, site.requiredBuildTime);
        Assert.False(Village.Instance.levelMap.GetCell(3, 4).IsHoldForInteraction);
        // Placed, the site is the selection and the work tab offers all of its time.
        Assert.Same(site, Engine.Find(Content).GetComponent<BuildTabContent>().SelectedBuilding);
        // The slider offers the time the site still needs: 3 required - 0 spent = 3.
        Assert.Equal(3, Engine.Find(TimeTab + "/TimeBar/Slider").GetComponent<Slider>().value);

        Villager aldo = VillagerSelector.Instance.SelectedVillager;
        Assert.Equal(10, aldo.actionTime);
        Play.Do("click " + TimeTab + "/SpendTimeButton", "wait 4");

        Assert.Equal(3, site.spentBuildTime);
        // Aldo's hours after spending: 10 - 3 = 7.
        Assert.Equal(7, aldo.actionTime);
        Assert.Equal(site.GetElementInstances(true).Count, site.GetElementInstances(false).Count);
        // Checked with == rather than Assert.Null. Unity's Object overloads == so that a destroyed
        // object compares equal to null, which Assert.Null, going by reference, would not see.
        Assert.True(site.uiOnMap == null);
        Assert.Equal(dwellingCount + 1, Village.Instance.Dwellings.Count);
        // The one new dwelling is the finished hut's own Dwelling component.
        Assert.Contains(site.GetComponent<Dwelling>(), Village.Instance.Dwellings);
        Assert.True(InteractionManager.Instance.UIInteractionPermitted);
        // Materials stay consumed.
        Assert.Equal(2, Play.Quantity("OakWood"));
        Assert.Equal(3, Play.Quantity("Stone"));
    }

    [Fact]
    public void PlacingOnAnInvalidCellOrCancellingDoesNothing()
    {
        PickBuilding("Housing");
        int buildingCount = Buildings().Count;

        // A cell of the warehouse (collision) and a sea cell (no-water constraint).
        foreach (string cell in new[] { Play.Cell(2, 2), Play.Cell(7, 3) })
        {
            Play.Do("enter " + cell);
            Assert.Equal(1, Markers("InvalidBuildingCell"));
            Assert.Equal(0, Markers("ValidBuildingCell"));
            // The exit clears the hover before the next pass enters another cell.
            Play.Do("click " + cell, "wait 3", "exit " + cell);
            Assert.Equal(buildingCount, Buildings().Count);
            Assert.Equal(5, Play.Quantity("OakWood"));
            Assert.Equal(4, Play.Quantity("Stone"));
        }

        // A right click on a valid place cancels the ghost and the choice: a left click then
        // places nothing.
        Play.Do("enter " + Play.Cell(3, 4), "click " + Play.Cell(3, 4) + " right");
        Assert.Equal(0, Markers("ValidBuildingCell"));
        // The right click also clears the tab's chosen building. That is why the later left click
        // has nothing to place.
        Assert.Null(Engine.Find(Content).GetComponent<BuildTabContent>().SelectedBuilding);
        Play.Do("click " + Play.Cell(3, 4), "wait 3");
        Assert.Equal(buildingCount, Buildings().Count);
        Assert.Equal(5, Play.Quantity("OakWood"));
    }

    [Fact]
    public void TooFewMaterialsStartsNoSite()
    {
        // The warehouse wants 9 wood; the stock has 5.
        PickBuilding("Storage");
        int buildingCount = Buildings().Count;
        // The shortage is reported as soon as the warehouse is picked, before any cell is hovered:
        // 9 wood wanted, 5 held.
        Assert.Equal("Not enough Oak wood.", StartSiteMessage());

        Play.Do("enter " + Play.Cell(3, 1));
        // The warehouse's ghost shows four valid markers where the hut's shows one, one per cell
        // it covers.
        Assert.Equal(4, Markers("ValidBuildingCell"));
        Play.Do("click " + Play.Cell(3, 1), "wait 3");

        Assert.Equal(buildingCount, Buildings().Count);
        Assert.Equal(5, Play.Quantity("OakWood"));
        Assert.Equal(4, Play.Quantity("Stone"));
        Assert.Equal("Not enough Oak wood.", StartSiteMessage());
        // Still placing: the ghost stays on the hovered cell.
        Assert.Equal(4, Markers("ValidBuildingCell"));
    }

    [Fact]
    public void SpendingMoreTimeThanTheVillagerHasIsRefused()
    {
        Building site = PlaceHut();
        Villager aldo = VillagerSelector.Instance.SelectedVillager;
        // Aldo has worked elsewhere: 2 h left, 3 asked.
        aldo.actionTime = 2;
        Play.Do("click " + TimeTab + "/SpendTimeButton", "wait 2");
        Assert.Equal(0, site.spentBuildTime);
        Assert.Equal(2, aldo.actionTime);
        Assert.True(InteractionManager.Instance.UIInteractionPermitted);

        // No time asked: refused too.
        Play.Do("set " + TimeTab + "/TimeBar/Slider 0", "click " + TimeTab + "/SpendTimeButton", "wait 2");
        Assert.Equal(0, site.spentBuildTime);
        Assert.Equal(2, aldo.actionTime);

        // What he has goes in, and the site stays a site.
        int dwellingCount = Village.Instance.Dwellings.Count;
        Play.Do("set " + TimeTab + "/TimeBar/Slider 2", "click " + TimeTab + "/SpendTimeButton", "wait 3");
        // Two of the three hours are in, so the site is still under construction and keeps its
        // on-map UI.
        Assert.Equal(2, site.spentBuildTime);
        Assert.Equal(0, aldo.actionTime);
        Assert.True(site.IsBeingBuilt());
        Assert.True(site.uiOnMap != null);
        Assert.Equal(dwellingCount, Village.Instance.Dwellings.Count);
        // The slider's maximum follows the remaining time: 3 required - 2 spent = 1.
        Assert.Equal(1, Engine.Find(TimeTab + "/TimeBar/Slider").GetComponent<Slider>().maxValue);
    }

    [Fact]
    public void OnlyUnlockedBuildingsAreOfferedAndAFinishedSiteReportsNewOnes()
    {
        Play.Load(1);
        // The level starts with Berta short of farming level 1, which the farm asks.
        Villager berta = Village.Instance.Villagers.Single(v => v.name == "Berta");
        KnownSkill farming = berta.knownSkills.Single(k => k.skill.name == "Farming");
        // A progress of 0.9 stays below the farming level 1 that the farm asks for.
        farming.progress = 0.9f;
        // Recomputes the unlock lists from the changed progress before the tab opens. That is why
        // the farm is missing from the offer.
        Village.Instance.unlocksManager.UpdateLists(null, null);
        Play.Do("click Canvas/TabSelector/TabButtons/BuildTabButton", "click " + Content + "/GroupButtons/ProductionButton");
        string[] offered = Engine.Find(Content + "/Buildings/Content/Small").GetComponentsInChildren<BuildingButton>().Select(b => b.building.name).ToArray();
        // Assert.Equal compares the arrays in order, so the order of the buttons matters as well
        // as their set.
        Assert.Equal(new[] { "Workshop", "FishingHut" }, offered);

        // She learns it; the next finished building reports the farm as new.
        farming.progress = 1.2f;
        Play.Do("click " + FirstBuildingButton, "enter " + Play.Cell(3, 4), "click " + Play.Cell(3, 4), "wait 3",
            "click " + TimeTab + "/SpendTimeButton", "wait 4");
        Assert.False(Buildings().Single(b => b.positionOnMap == new Vector2I(3, 4)).IsBeingBuilt());
        NewBuildingsAlert alert = Engine.Find("Canvas/Alerts/NewBuildingsAlert(Clone)").GetComponent<NewBuildingsAlert>();
        // The alert's report names only the farm among the newly offered buildings.
        Assert.Equal(new[] { "Farm" }, alert.report.newBuildings.Select(b => b.name));
    }
}
