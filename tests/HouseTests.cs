using System.Linq;
using Jalmeria.Building;
using Jalmeria.UI.MapUI;
using Jalmeria.UI.VillagerUI;
using Jalmeria.Village;
using Xunit;
using Village = Jalmeria.Village.Village;

/// <summary>
/// Housing the villagers, and choosing, ordering and looking at them (issue 14). The scene has two
/// huts (comfort 1, two beds each): Aldo in the second bed of the first, the second hut empty;
/// Berta and Carlo homeless.
/// </summary>
public class HouseTests
{
    private const string Homeless = "Canvas/TabSelector/BottomParchment/Tabs/HouseTab/Content/HomelessVillagers/List/HomelessVillagerListItem(Clone)";
    private const string Selector = "Canvas/TopBar/VillagerSelector";
    private const string ListRow = "Canvas/TopParchment/VillagerList/Content/VillagerListItem(Clone)";

    /// <summary>
    /// Bed b of dwelling d (the markers follow Village.Dwellings: 1 the first hut, 2 the second).
    /// </summary>
    private static string Bed(int d, int b)
    {
        return "UIOnMap/DwellingUIOnMap(Clone)#" + d + "/DwellingVillagerSlot(Clone)#" + b;
    }

    private static Villager Named(string name)
    {
        return Village.Instance.Villagers.First(v => v.name == name);
    }

    private static Dwelling Hut(int d)
    {
        return Village.Instance.Dwellings[d - 1];
    }

    private static string[] Beds(int d)
    {
        return Hut(d).villagers.Select(v => v == null ? "-" : v.name).ToArray();
    }

    private static string HomelessShown()
    {
        return string.Join(",", Play.Do("show " + Homeless.Substring(0, Homeless.LastIndexOf('/')))
            .Split('\n').Where(l => l.Contains("Name:")).Select(l => l.Split('"')[1]));
    }

    private static string Selected()
    {
        return VillagerSelector.Instance.SelectedVillager.name;
    }

    [Fact]
    public void HomelessVillagerDraggedOnAFreeBedRestsThereTheNextNight()
    {
        Play.Load(1);
        Play.Do("key " + Play.Key("Tab6"));
        Assert.Equal("Berta,Carlo", HomelessShown());
        Assert.Equal(2, Village.Instance.Dwellings.Count);
        Assert.Same(Hut(1), Village.Instance.GetDwelling(Named("Aldo")));

        // Carlo (second row) into the second hut's second bed.
        Play.Do("drag " + Homeless + "#2 " + Bed(2, 2));
        Assert.Equal(new[] { "-", "Carlo" }, Beds(2));
        Assert.Equal(0.8f, Named("Carlo").restPercentage);
        Assert.Equal("Berta", HomelessShown());

        // Berta is still homeless beside a free bed: the end of the turn asks first.
        Play.EndTurn();
        Assert.Equal(1, Jalmeria.Level.Instance.turn);
        // Rest by the hut's comfort (0.8) for Aldo and Carlo, 0.6 for Berta outside.
        Assert.Equal(new[] { 0.8f, 0.6f, 0.8f }, Village.Instance.Villagers.Select(v => v.restPercentage));
        Assert.Equal(new[] { 9, 8, 9 }, Village.Instance.Villagers.Select(v => v.actionTime));
    }

    [Fact]
    public void BedsSwapAcrossDwellingsAHomelessTakesAnOccupiedBedAndADropOutsideEvicts()
    {
        Play.Load(1);
        Play.Do("key " + Play.Key("Tab6"));

        // Aldo onto the empty bed of the other hut: moved, his old bed freed.
        Play.Do("drag " + Bed(1, 2) + " " + Bed(2, 1));
        Assert.Equal(new[] { "-", "-" }, Beds(1));
        Assert.Equal(new[] { "Aldo", "-" }, Beds(2));

        // Berta onto Aldo's bed: she takes it, he is homeless and listed.
        Play.Do("drag " + Homeless + "#1 " + Bed(2, 1));
        Assert.Equal(new[] { "Berta", "-" }, Beds(2));
        Assert.Null(Village.Instance.GetDwelling(Named("Aldo")));
        Assert.Equal(0.6f, Named("Aldo").restPercentage);
        Assert.Equal(0.8f, Named("Berta").restPercentage);
        Assert.Equal("Aldo,Carlo", HomelessShown());

        // Two occupied beds swap.
        Play.Do("drag " + Homeless + "#2 " + Bed(1, 2));
        Play.Do("drag " + Bed(1, 2) + " " + Bed(2, 1));
        Assert.Equal(new[] { "-", "Berta" }, Beds(1));
        Assert.Equal(new[] { "Carlo", "-" }, Beds(2));

        // Dropped on the map, outside any bed: evicted and listed again.
        Play.Do("drag " + Bed(2, 1) + " LevelMap/Cells/Column_3/Cell_3_4");
        Assert.Equal(new[] { "-", "-" }, Beds(2));
        Assert.Equal("Aldo,Carlo", HomelessShown());
        Assert.Single(Village.Instance.Dwellings.SelectMany(d => d.villagers), v => v != null);
    }

    [Fact]
    public void WheelAndListClickSelectAVillagerAndTheOpenTabFollows()
    {
        Play.Load(1);
        Assert.Equal("Aldo", Selected());

        // Down selects the next, up the previous, round the ends.
        Play.Do("wheel -1");
        Assert.Equal("Berta", Selected());
        Play.Do("wheel 1", "wheel 1");
        Assert.Equal("Carlo", Selected());
        Assert.Contains("Name: \"Carlo\"", Play.Do("show " + Selector + "/SelectedVillager"));

        // With the house tab open, a new selection rebuilds its map markers: still one a dwelling.
        Play.Do("key " + Play.Key("Tab6"), "wheel -1");
        Assert.Equal("Aldo", Selected());
        Assert.Equal(2, UIOnMapManager.Instance.GetComponentsInChildren<DwellingUIOnMap>().Length);
        Assert.Equal(Village.Instance.Dwellings, UIOnMapManager.Instance.GetComponentsInChildren<DwellingUIOnMap>().Select(u => u.GetDwelling()));
        Play.Do("key " + Play.Key("Tab6"));

        // The selector opens the list; while it is open the map does not act (no selection of
        // the hut); a click on a row selects that villager and closes the list.
        Play.Do("click " + Selector);
        Assert.True(VillagerSelector.Instance.topMovingParchment.IsOpen());
        Play.Do("click LevelMap/Cells/Column_1/Cell_1_4");
        Assert.Contains("TabTitle: \"Village\"", Play.Do("show Canvas/TabSelector/TabTitle"));
        Play.Do("click " + ListRow + "#2");
        Assert.Equal("Berta", Selected());
        Assert.False(VillagerSelector.Instance.topMovingParchment.IsOpen());
        Assert.False(VillagerSelector.Instance.villagerList.activeSelf);
        // Closed, the map is back to its default tool: a click selects the hut.
        Play.Do("click LevelMap/Cells/Column_1/Cell_1_4");
        Assert.Contains("TabTitle: \"Selection\"", Play.Do("show Canvas/TabSelector/TabTitle"));
    }

    [Fact]
    public void ArrowsReorderTheVillagersAndTheWheelFollowsTheNewOrder()
    {
        Play.Load(1);
        Play.Do("click " + Selector);

        // Aldo down, then Carlo (last) up: Berta, Carlo, Aldo.
        Play.Do("click " + ListRow + "#1/MoveDownButton");
        Assert.Equal(new[] { "Berta", "Aldo", "Carlo" }, Village.Instance.Villagers.Select(v => v.name));
        Play.Do("click " + ListRow + "#3/MoveUpButton");
        Assert.Equal(new[] { "Berta", "Carlo", "Aldo" }, Village.Instance.Villagers.Select(v => v.name));
        string list = Play.Do("show " + ListRow.Substring(0, ListRow.LastIndexOf('/')));
        Assert.True(list.IndexOf("Berta") < list.IndexOf("Carlo") && list.IndexOf("Carlo") < list.IndexOf("Aldo"), list);
        // The ends still cannot move out of the list.
        Assert.False(VillagerSelector.Instance.villagerListContent.transform.GetChild(0).GetComponent<VillagerListItem>().moveUpButton.interactable);
        Assert.False(VillagerSelector.Instance.villagerListContent.transform.GetChild(2).GetComponent<VillagerListItem>().moveDownButton.interactable);

        // Aldo is selected and now last: the next one is Berta, the first.
        Play.Do("wheel -1");
        Assert.Equal("Berta", Selected());
        Play.Do("wheel -1");
        Assert.Equal("Carlo", Selected());
    }
}
