using System.Collections.Generic;
using Jalmeria.Building;
using Jalmeria.Item.Tool;
using Jalmeria.Map;
using Jalmeria.Map.Renderer;
using Jalmeria.UI;
using Jalmeria.UI.VillagerUI;
using Jalmeria.Village;
using UnityEngine;
using Xunit;
using Village = Jalmeria.Village.Village;

/// <summary>
/// Harvest into storage, the store tab, tools (issue 10). The scene's warehouse at (2,2) has 8
/// slots, slot k on cell k of its 2x2 footprint; 7 stacks lie in slots 0-6 (the axe in slot 4 on
/// (2,2), the pickaxe in slot 5 on (3,2)), so one slot is free.
/// </summary>
public class HarvestTests : FailsOnLoggedExceptions
{
    private const string Selector = "Canvas/TopBar/VillagerSelector";
    private const string List = "Canvas/TopParchment/VillagerList";
    private const string Harvest = "Canvas/TabSelector/BottomParchment/Tabs/HarvestTab/Content/Selection";
    private const string Store = "Canvas/TabSelector/BottomParchment/Tabs/StoreTab/Content";

    /// <summary>
    /// The tool slot of the villager's row in the open villager list (1 Aldo, 2 Berta, 3 Carlo).
    /// </summary>
    private static string RowTool(int n)
    {
        return List + "/Content/VillagerListItem(Clone)#" + n + "/Tool";
    }

    /// <summary>
    /// The frame of the tool in stock with that item, in the open villager list.
    /// </summary>
    private static string StockTool(string itemName)
    {
        Transform content = Engine.Find(List + "/UnequippedTools/Content").transform;
        for (int i = 0; i < content.childCount; i++)
        {
            if (content.GetChild(i).GetComponent<UnequippedToolItemFrame>().ItemInstance.Item.name == itemName)
                return List + "/UnequippedTools/Content/UnequippedToolFrame(Clone)#" + (i + 1);
        }
        return null;
    }

    /// <summary>
    /// Equips the tool in stock on the villager of that row, as the player does in the list.
    /// </summary>
    private static void Equip(string itemName, int row)
    {
        Play.Do("click " + Selector);
        Play.Do("drag " + StockTool(itemName) + " " + RowTool(row), "click " + Selector);
    }

    private static void HarvestWith(int row, int i, int j)
    {
        Play.Do("click " + Selector, "click " + List + "/Content/VillagerListItem(Clone)#" + row,
            "enter " + Play.Cell(i, j), "click " + Play.Cell(i, j), "exit " + Play.Cell(i, j));
    }

    private static List<string> NamesAt(int i, int j)
    {
        List<string> names = new List<string>();
        foreach (MapEntity entity in Village.Instance.levelMap.ListMapEntitiesWithComponent<MapEntity>())
        {
            if (entity.positionOnMap == new Vector2I(i, j) && entity.GetComponent<TerrainRenderer>() == null && !entity.MarkedForDestroy)
                names.Add(entity.name);
        }
        return names;
    }

    private static MapEntity EntityAt(string name, int i, int j)
    {
        return System.Array.Find(Village.Instance.levelMap.ListMapEntitiesWithComponent<MapEntity>(), e => e.name == name && e.positionOnMap == new Vector2I(i, j));
    }

    private static int OutlineColor(MapEntity entity)
    {
        return entity.GetComponent<MapEntityRenderer>().GetSprites(Village.Instance.levelMap)[0].GetComponent<OutlineEffect.Outline>().color;
    }

    private static StorageSlot[] Slots
    {
        get { return Village.Instance.Warehouses[0].storageSlots; }
    }

    [Fact]
    public void CuttingATreeWithTheAxeStoresTheWoodAndWearsTheAxe()
    {
        Play.Load(2);
        Equip("StoneAxe", 1);
        Villager aldo = Play.Villager("Aldo");
        ToolInstance axe = aldo.EquippedTool.GetComponent<ToolInstance>();
        Assert.Null(Slots[4].itemOnMap);

        Play.Do("click Canvas/TabSelector/TabButtons/HarvestTabButton", "enter " + Play.Cell(0, 6));
        Assert.Equal("Tree", Play.Text(Harvest + "/Name"));
        Assert.Equal("Ready to harvest.", Play.Text(Harvest + "/Message"));
        Assert.Equal(1, OutlineColor(EntityAt("Tree", 0, 6)));

        Play.Do("click " + Play.Cell(0, 6));
        // 3 h at woodcutting level 1, halved by the axe; one use of five gone.
        Assert.Equal(8, aldo.actionTime);
        Assert.Equal(4, axe.remainingUses);
        Assert.Equal("4/5", Play.Text(Selector + "/SelectedVillager/Tool/ToolHealth"));
        // The wood appears on the tree's cell, already holding the slot the axe left (on (2,2)).
        ItemOnMap wood = Slots[4].itemOnMap;
        Assert.Equal("OakWood", wood.Item.name);
        Assert.Equal(3, wood.Quantity);
        Assert.Equal(new Vector2I(0, 6), wood.GetComponent<MapEntity>().positionOnMap);

        Play.Do("exit " + Play.Cell(0, 6), "wait 5");
        Assert.Equal(new Vector2I(2, 2), wood.GetComponent<MapEntity>().positionOnMap);
        Assert.Same(wood, Slots[4].itemOnMap);
        // The tree fell and left one stump; the scenario's harvest event spoke.
        Assert.Equal(new List<string> { "Stump" }, NamesAt(0, 6));
        Assert.Equal("The first tree is down: its wood is in the warehouse.", Play.Text("Canvas/Dialogs/InfoDialog/Message"));
        // Once the message is closed, the store tab lists the wood as one stock: 5 + 3.
        Play.Do("key " + Play.Key("Confirm"), "key " + Play.Key("Tab5"));
        Assert.Equal("8", Play.Text(Store + "/Items/Content/StoredItemFrame(Clone)#3/QuantityBackground/Quantity"));
    }

    [Fact]
    public void CanHarvestRefusesWithoutTheToolTimeOrRoom()
    {
        Play.Load(1);
        Villager aldo = Play.Villager("Aldo");
        Play.Do("click Canvas/TabSelector/TabButtons/HarvestTabButton");

        // No axe: outlined as not harvestable, and a click harvests nothing.
        Play.Do("enter " + Play.Cell(0, 6), "click " + Play.Cell(0, 6));
        Assert.Equal("A tool is needed.", Play.Text(Harvest + "/Message"));
        Assert.Equal(2, OutlineColor(EntityAt("Tree", 0, 6)));
        Assert.Equal(10, aldo.actionTime);
        Assert.False(EntityAt("Tree", 0, 6).GetComponent<Jalmeria.Recipe.Harvestable>().harvested);

        // The bush gives two products, and one slot is free.
        Play.Do("exit " + Play.Cell(0, 6), "enter " + Play.Cell(2, 6), "click " + Play.Cell(2, 6));
        Assert.Equal("The warehouses are full.", Play.Text(Harvest + "/Message"));
        Assert.Equal(10, aldo.actionTime);
        Assert.Equal(new List<string> { "BerryBush" }, NamesAt(2, 6));

        // With the axe but 1 h left of the 2 h needed.
        Play.Do("exit " + Play.Cell(2, 6));
        Equip("StoneAxe", 1);
        aldo.actionTime = 1;
        Play.Do("enter " + Play.Cell(0, 6), "click " + Play.Cell(0, 6));
        Assert.Equal("Not enough time.", Play.Text(Harvest + "/Message"));
        Assert.Equal(2, OutlineColor(EntityAt("Tree", 0, 6)));
        Assert.Equal(1, aldo.actionTime);
        Assert.Equal(5, aldo.EquippedTool.GetComponent<ToolInstance>().remainingUses);
    }

    [Fact]
    public void ProductsTakeASlotEachUntilStorageIsFullAndAWornToolIsDestroyed()
    {
        Play.Load(1);
        Equip("StoneAxe", 1);
        Equip("StonePickaxe", 3);
        Villager carlo = Play.Villager("Carlo");
        ToolInstance pickaxe = carlo.EquippedTool.GetComponent<ToolInstance>();
        pickaxe.remainingUses = 1;
        Play.Do("click Canvas/TabSelector/TabButtons/HarvestTabButton");

        // Berta picks the bush: berries and a seed in the two first free slots; a picked bush.
        HarvestWith(2, 2, 6);
        Assert.Equal(8, Play.Villager("Berta").actionTime);
        Assert.Equal("Berries", Slots[4].Item.name);
        Assert.Equal("BerrySeed", Slots[5].Item.name);
        Assert.False(Village.Instance.stockManager.IsStorageFull());

        // Carlo breaks the rock with the pickaxe's last use: it fades, leaving nothing.
        HarvestWith(3, 5, 6);
        Play.Do("wait 5");
        Assert.Equal("Stone", Slots[7].Item.name);
        Assert.Equal(new Vector2I(3, 3), Slots[7].itemOnMap.GetComponent<MapEntity>().positionOnMap);
        Assert.Empty(NamesAt(5, 6));
        Assert.Equal(new List<string> { "PickedBush" }, NamesAt(2, 6));
        Assert.Null(carlo.EquippedTool);
        Assert.True(pickaxe == null);

        Assert.True(Village.Instance.stockManager.IsStorageFull());
        Play.Do("key " + Play.Key("Tab5"));
        Assert.True(Engine.Find(Store + "/WarehousesFull").activeInHierarchy);
    }

    [Fact]
    public void EquippingFreesTheSlotAndSendsTheOldToolBackAndVillagersSwapTools()
    {
        Play.Load(1);
        Villager aldo = Play.Villager("Aldo"), berta = Play.Villager("Berta"), carlo = Play.Villager("Carlo");
        ItemOnMap axe = Slots[4].itemOnMap, pickaxe = Slots[5].itemOnMap;

        Play.Do("click " + Selector);
        Play.Do("drag " + StockTool("StoneAxe") + " " + RowTool(1));
        Assert.Same(axe, aldo.EquippedTool);
        Assert.Null(Slots[4].itemOnMap);
        Assert.DoesNotContain("StoneAxe", NamesAt(2, 2));

        // The pickaxe on Aldo: the axe goes back to the first free slot, on (2,2), and to the list.
        Play.Do("drag " + StockTool("StonePickaxe") + " " + RowTool(1));
        Assert.Same(pickaxe, aldo.EquippedTool);
        Assert.Same(axe, Slots[4].itemOnMap);
        Assert.Null(Slots[5].itemOnMap);
        Assert.Equal(new Vector2I(2, 2), axe.GetComponent<MapEntity>().positionOnMap);
        Assert.NotNull(StockTool("StoneAxe"));
        Assert.Null(StockTool("StonePickaxe"));

        // Between villagers: to one without a tool, then a swap of two tools.
        Play.Do("drag " + RowTool(1) + " " + RowTool(2));
        Assert.Null(aldo.EquippedTool);
        Assert.Same(pickaxe, berta.EquippedTool);
        // Aldo's empty slot, dropped on Berta's, carries no tool: refused.
        Play.Do("drag " + RowTool(1) + " " + RowTool(2));
        Assert.Same(pickaxe, berta.EquippedTool);
        Play.Do("drag " + StockTool("StoneAxe") + " " + RowTool(3));
        Play.Do("drag " + RowTool(2) + " " + RowTool(3));
        Assert.Same(axe, berta.EquippedTool);
        Assert.Same(pickaxe, carlo.EquippedTool);
        Assert.Null(StockTool("StoneAxe"));
        Assert.Equal(3, System.Array.FindAll(Slots, s => !s.Used).Length);
    }
}
