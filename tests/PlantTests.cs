using System.Collections.Generic;
using Jalmeria.Item;
using Jalmeria.Map;
using Jalmeria.Map.Renderer;
using Jalmeria.Village;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
using Village = Jalmeria.Village.Village;

public class PlantTests
{
    private readonly ITestOutputHelper o;
    public PlantTests(ITestOutputHelper o) { this.o = o; }

    private static string Cell(int i, int j)
    {
        return "LevelMap/Cells/Column_" + i + "/Cell_" + i + "_" + j;
    }

    private void Dump(string tag)
    {
        o.WriteLine("== " + tag);
        foreach (ItemInstance ii in Village.Instance.levelMap.GetEntitiesParent().GetComponentsInChildren<ItemInstance>())
            o.WriteLine(ii.name + " " + ii.Item.name + " q=" + ii.Quantity + " use=" + ii.currentlyInUse + " pos=" + ii.GetComponent<MapEntity>().positionOnMap.x + "," + ii.GetComponent<MapEntity>().positionOnMap.y);
        foreach (MapEntity e in Village.Instance.levelMap.ListMapEntitiesWithComponent<MapEntity>())
            if (e.GetComponent<TerrainRenderer>() == null && e.GetComponent<ItemInstance>() == null)
                o.WriteLine("  ent " + e.name + " " + e.positionOnMap.x + "," + e.positionOnMap.y + " ghost=" + e.ghost + " md=" + e.MarkedForDestroy);
    }

    private const string Selector = "Canvas/TopBar/VillagerSelector";
    private const string List = "Canvas/TopParchment/VillagerList";

    private void PlantWith(int row, int i, int j)
    {
        o.WriteLine(Play.Do("click " + Selector, "click " + List + "/Content/VillagerListItem(Clone)#" + row,
            "enter " + Cell(i, j), "click " + Cell(i, j), "exit " + Cell(i, j)));
        o.WriteLine(Play.Do("show Canvas/TabSelector/BottomParchment/Tabs/PlantTab/Content/SelectedRecipe", "show Canvas/TopBar"));
    }

    [Fact]
    public void Explore2()
    {
        Play.Load(1);
        o.WriteLine(Play.Do("click Canvas/TabSelector/TabButtons/PlantTabButton"));
        PlantWith(2, 4, 5);
        o.WriteLine(Play.Do("enter " + Cell(5, 5), "click " + Cell(5, 5), "exit " + Cell(5, 5)));
        Dump("berta twice");
        o.WriteLine(Play.Do("enter " + Cell(5, 4), "click " + Cell(5, 4), "exit " + Cell(5, 4)));
        o.WriteLine(Play.Do("show Canvas/TabSelector/BottomParchment/Tabs/PlantTab/Content/SelectedRecipe", "show Canvas/TopBar"));
        Play.Do("wait 5");
        Dump("after 3");
    }

    [Fact]
    public void Explore()
    {
        Play.Load(1);
        Dump("start");
        o.WriteLine(Play.Do("click Canvas/TabSelector/TabButtons/PlantTabButton", "enter " + Cell(4, 5)));
        Dump("hover");
        o.WriteLine(Play.Do("click " + Cell(4, 5)));
        Dump("click");
        o.WriteLine(Play.Do("exit " + Cell(4, 5), "wait 3"));
        Dump("exit+wait");
        o.WriteLine(Play.Do("click Canvas/TabSelector/TabButtons/HarvestTabButton", "click Canvas/TabSelector/TabButtons/PlantTabButton", "show Canvas/TabSelector/BottomParchment/Tabs/PlantTab/Content/SelectedRecipe/Materials"));
        foreach (var f in Engine.Find("Canvas/TabSelector/BottomParchment/Tabs/PlantTab/Content/SelectedRecipe/Materials").GetComponentsInChildren<Jalmeria.UI.Material.RequiredMaterialFrame>(true))
            o.WriteLine("frame active=" + f.gameObject.activeInHierarchy + " q=" + f.GetItemInfo().quantity + " inst=" + f.GetItemInfo().instances.Count + " txt=" + f.quantitiesText.text);
    }
}
