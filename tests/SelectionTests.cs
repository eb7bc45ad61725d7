using System.Linq;
using Jalmeria;
using Jalmeria.Building;
using Jalmeria.Localization;
using Jalmeria.Map;
using Jalmeria.UI;
using Jalmeria.UI.Tab.Content;
using Jalmeria.UI.VillagerUI;
using Jalmeria.Village;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Village = Jalmeria.Village.Village;

/// <summary>
/// Issue 12: a click on the map opens the selection tab on the entity's details; the fishing and
/// farming buildings' details spend villager time for products that fly to storage.
/// </summary>
public class SelectionTests
{
    private const string Content = "Canvas/TabSelector/BottomParchment/Tabs/SelectionTab/Content/";
    // The scene's fishing hut stands at (6, 5) by the sea, the farm at (5, 3); the warehouse has one
    // free slot of eight.
    private const string FishingHut = "LevelMap/Cells/Column_6/Cell_6_5";
    private const string Farm = "LevelMap/Cells/Column_5/Cell_5_3";

    private static T OnCell<T>(int i, int j) where T : MonoBehaviour
    {
        return MapUtility.GetEntityComponentInCell<T>(Village.Instance.levelMap.GetCell(new Vector2I(i, j)));
    }

    /// <summary>
    /// Items lying in the warehouses' slots, as "Name xQuantity".
    /// </summary>
    private static string[] Stored(string itemName)
    {
        return Village.Instance.Warehouses.SelectMany(w => w.storageSlots)
            .Where(s => s.Used && s.Item.name == itemName).Select(s => s.Item.name + " x" + s.itemOnMap.Quantity).ToArray();
    }

    private static string Translation(string key)
    {
        return LocalizationManager.Instance.GetTranslation(key);
    }

    [Fact]
    public void ClickOnFishingHutThenFishStoresTheCatchAndSpendsTheTime()
    {
        Play.Load(1);
        // A sure catch: probability 2 times the fisher's skill factor is two fish an iteration for
        // Carlo (fishing progress 1: factor 1). The wheel selects the next villager: Berta, then Carlo.
        OnCell<FishingBuilding>(6, 5).probabilities[0] = 2f;
        Play.Do("wheel -1", "wheel -1");
        Villager carlo = VillagerSelector.Instance.SelectedVillager;
        Assert.Equal("Carlo", carlo.name);

        Play.Do("click " + FishingHut);
        Assert.True(Engine.Find(Content + "FishingBuildingDetails").activeInHierarchy);
        Play.Do("set " + Content + "FishingBuildingDetails/SelectTime/Slider 1", "click " + Content + "FishingBuildingDetails/FishButton", "wait 2");

        Assert.Equal(9, carlo.actionTime);
        Assert.Equal(new[] { "Fish x5", "Fish x2" }, Stored("Fish"));
        Assert.True(Village.Instance.stockManager.IsStorageFull());
        Assert.True(InteractionManager.Instance.UIInteractionPermitted);
        Assert.Equal(Translation("WarehousesFullMessage"), Play.Text(Content + "FishingBuildingDetails/Message"));
    }

    [Fact]
    public void EachKindOnTheMapOpensItsOwnDetailsPanel()
    {
        Play.Load(1);
        // A right press may become a camera drag: it selects nothing.
        Play.Do("click " + Farm + " right");
        Assert.False(Engine.Find(Content + "FarmingBuildingDetails").activeInHierarchy);

        (string cell, string panel)[] cases =
        {
            (Play.Cell(0, 6), "HarvestableDetails"),         // a tree
            (Play.Cell(4, 4), "VillagerOnMapDetails"),       // Aldo
            (Play.Cell(1, 4), "DwellingDetails"),            // the hut
            (Play.Cell(2, 2), "WarehouseDetails"),           // the warehouse, items lying on it
            (Play.Cell(4, 1), "WorkshopDetails"),
            (FishingHut, "FishingBuildingDetails"),     // a farming building that keeps its type
            (Farm, "FarmingBuildingDetails"),
        };
        string[] panels = cases.Select(c => c.panel).ToArray();
        foreach ((string cell, string panel) in cases)
        {
            Play.Do("click " + cell);
            Assert.Equal(new[] { panel }, panels.Where(p => Engine.Find(Content + p).activeInHierarchy).ToArray());
        }
        // The panel shows the entity clicked.
        Assert.Contains("Name: \"Farm\"", Play.Do("show " + Content + "FarmingBuildingDetails"));
    }

    [Fact]
    public void FarmRunsOneIterationAnHourWithTheBuildingsProducts()
    {
        Play.Load(1);
        Villager aldo = VillagerSelector.Instance.SelectedVillager;
        // Two free slots, so two iterations both land in storage.
        Warehouse warehouse = Village.Instance.Warehouses[0];
        warehouse.storageSlots = warehouse.storageSlots.Concat(new[] { new StorageSlot() }).ToArray();

        Play.Do("click " + Farm, "set " + Content + "FarmingBuildingDetails/SelectTime/Slider 2", "click " + Content + "FarmingBuildingDetails/FarmButton", "wait 3");

        Assert.Equal(8, aldo.actionTime);
        Assert.Equal(new[] { "Berries x10", "Berries x2", "Berries x2" }, Stored("Berries"));
        Assert.True(InteractionManager.Instance.UIInteractionPermitted);
    }

    [Theory]
    [InlineData("FishingBuildingDetails", "FishButton", FishingHut)]
    [InlineData("FarmingBuildingDetails", "FarmButton", Farm)]
    public void RefusedWithNoTimeTooMuchTimeOrNoStorage(string panel, string button, string cell)
    {
        Play.Load(1);
        OnCell<FishingBuilding>(6, 5).probabilities[0] = 2f;
        Villager aldo = VillagerSelector.Instance.SelectedVillager;
        string path = Content + panel + "/";
        Text message = Engine.Find(path + "Message").GetComponent<Text>();
        Play.Do("click " + cell);

        Play.Do("set " + path + "SelectTime/Slider 0", "click " + path + button, "wait 1");
        Assert.Equal(Translation("FarmTimeZero"), message.text);
        Assert.Equal(10, aldo.actionTime);

        // Each hour's products take a slot of their own: two hours want two, and one is free.
        Play.Do("set " + path + "SelectTime/Slider 2", "click " + path + button, "wait 3");
        Assert.Equal(Translation("WarehousesFullMessage"), message.text);
        Assert.Equal(10, aldo.actionTime);

        // One hour fills the last free slot; then ten hours are more than Aldo has left.
        Play.Do("set " + path + "SelectTime/Slider 1", "click " + path + button, "wait 2");
        Assert.Equal(9, aldo.actionTime);
        Play.Do("set " + path + "SelectTime/Slider 10", "click " + path + button);
        Assert.Equal(Translation("NotEnoughTimeMessage"), message.text);
        Image storageIcon = Engine.Find(path + "StorageRequirement/Background").GetComponent<Image>();
        Assert.Equal(UIManager.Instance.brightFlickerMaterial, storageIcon.material);
        // The flicker of the refused checks stops after a second.
        Play.Do("wait 1");
        Assert.Equal(UIManager.Instance.defaultSpriteMaterial, storageIcon.material);

        Play.Do("set " + path + "SelectTime/Slider 1", "click " + path + button, "wait 2");
        Assert.Equal(Translation("WarehousesFullMessage"), message.text);
        Assert.Equal(9, aldo.actionTime);
        Assert.True(InteractionManager.Instance.UIInteractionPermitted);
    }
}
