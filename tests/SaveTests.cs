/*
 * Exercises saving and loading end to end through the player's own inputs: each test starts a
 * scene with Play.Load, drives clicks, typing, keys and waits with Play.Do, then checks the save
 * list rows, the files in the save directory and the game state. Snapshot turns what a save keeps
 * into one ordered text, so the state before a save and after its load compare as a single string.
 * Save and OpenList replay the menu path a player takes, and Rows reads whatever rows are shown.
 * The file counts asserted here go up by two for each save.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Jalmeria;
using Jalmeria.Building;
using Jalmeria.Item;
using Jalmeria.Item.Tool;
using Jalmeria.Map;
using Jalmeria.Save;
using Jalmeria.UI.Dialog;
using Jalmeria.Village;
using UnityEngine;
using Xunit;
using Village = Jalmeria.Village.Village;

public class SaveTests
{
    /// <summary>
    /// Row paths are built by appending a child name to this prefix, so it ends in a slash;
    /// TrimEnd('/') gives the list object itself for Rows and "show".
    /// </summary>
    private const string LIST = "Canvas/SaveListPanel/PreviewList/";

    [Fact]
    public void GameSavedAfterATurnAndAHarvestLoadsAsItWasSaved()
    {
        // The returned data path is handed back when the main menu scene is loaded, so the menu
        // reads the same save directory.
        string dataPath = Play.Load(1);
        // Aldo takes the axe from the parchment, the turn ends, then he fells a tree with it
        // (the tool wears, a stump grows, the wood flies to the warehouse).
        Play.Do("click Canvas/TopBar/VillagerSelector",
            "drag Canvas/TopParchment/VillagerList/UnequippedTools/Content/UnequippedToolFrame(Clone) Canvas/TopBar/VillagerSelector/SelectedVillager/Tool",
            "click Canvas/TopBar/VillagerSelector",
            "click Canvas/Calendar/EndTurnButton", "key " + Play.Key("Confirm"), "wait 6",
            "click Canvas/TabSelector/TabButtons/HarvestTabButton",
            "enter LevelMap/Cells/Column_1/Cell_1_6", "click LevelMap/Cells/Column_1/Cell_1_6", "wait 5");
        Villager aldo = Village.Instance.Villagers[0];
        Assert.Equal("StoneAxe", aldo.EquippedTool.Item.name);
        // One felling leaves 4 uses; the check after loading expects 3, so the wear must survive
        // the save.
        Assert.Equal(4, aldo.EquippedTool.GetComponent<ToolInstance>().remainingUses);
        Assert.True(aldo.actionTime < aldo.turnProducedTime);
        // Taken before saving, so the comparison after loading is against the state the save was
        // made from.
        string saved = Snapshot();
        Save("after the harvest");

        // A new start: the main menu, its save list, the save's Load button.
        Play.Load(0, dataPath);
        // "show" returns the list's text, so the typed name must appear as a row's SaveName.
        Assert.Contains("SaveName: \"after the harvest\"", Play.Do("click Canvas/MainMenu/MainButtons/LoadGameButton", "show " + LIST.TrimEnd('/')));
        Play.Do("click " + LIST + "SavedGamePreview(Clone)/LoadButton", "wait 1");

        // Build index 1 is the scene Play.Load(1) starts, so the Load button must have switched
        // from the menu to the level.
        Assert.Equal(1, SceneManagerIndex());
        Assert.False(DialogManager.Instance.errorDialog.gameObject.activeInHierarchy);
        Assert.Equal(saved, Snapshot());
        // The hut's bed and the figures on the map hold the loaded villagers (references saved
        // through MonoBehaviourSurrogate), not their prefabs.
        Dwelling hut = Village.Instance.levelMap.ListMapEntitiesWithComponent<Dwelling>()[0];
        // The first villager must be the very object in the hut's second bed, not a copy.
        Assert.Same(Village.Instance.Villagers[0], hut.villagers[1]);
        VillagerOnMap[] figures = Village.Instance.levelMap.ListMapEntitiesWithComponent<VillagerOnMap>();
        // One figure for each of the three villagers.
        Assert.Equal(3, figures.Length);
        Assert.All(figures, f => Assert.Contains(f.Villager, Village.Instance.Villagers));
        // The loaded game plays on: the equipped axe fells the next tree.
        Play.Do("click Canvas/TabSelector/TabButtons/HarvestTabButton",
            "enter LevelMap/Cells/Column_0/Cell_0_6", "click LevelMap/Cells/Column_0/Cell_0_6", "wait 5");
        // The first harvest after loading takes one more use, 4 to 3.
        Assert.Equal(3, Village.Instance.Villagers[0].EquippedTool.GetComponent<ToolInstance>().remainingUses);
    }

    [Fact]
    public void ListShowsNewestFirstAndOverwriteAsksThenKeepsTheName()
    {
        Play.Load(1);
        Save("a");
        Play.EndTurn();
        Save("b");
        Save("c");
        // Newest first: "c" was saved last.
        Assert.Equal(new[] { "c", "b", "a" }, OpenList());
        // The third row, which is "a" in the order just asserted.
        string rowA = LIST + "SavedGamePreview(Clone)#3/";
        // Turns are shown from one: "a" was saved on turn 0.
        Assert.Contains("GameInfo: \"Turn 1 - Normal\"", Play.Do("show " + rowA.TrimEnd('/')));

        // Overwrite: refused, then confirmed; "a" keeps its name, takes the turn, comes first.
        Play.Do("click " + rowA + "OverwriteButton", "click Canvas/Dialogs/ConfirmDialog/NoButton");
        // Answering No leaves the order and the row's turn as they were.
        Assert.Equal(new[] { "c", "b", "a" }, OpenList());
        Assert.Contains("GameInfo: \"Turn 1 - Normal\"", Play.Do("show " + rowA.TrimEnd('/')));
        Play.Do("click " + rowA + "OverwriteButton");
        Assert.True(DialogManager.Instance.confirmDialog.gameObject.activeInHierarchy);
        Play.Do("click Canvas/Dialogs/ConfirmDialog/YesButton");
        // Confirming the overwrite closes the panel, so OpenList opens it again and reads the
        // saves anew.
        Assert.False(Engine.Find("Canvas/SaveListPanel").activeInHierarchy);
        Assert.Equal(new[] { "a", "c", "b" }, OpenList());
        // The overwrite was made on turn 1, shown as turn 2, and its row is now first.
        Assert.Contains("GameInfo: \"Turn 2 - Normal\"", Play.Do("show " + LIST + "SavedGamePreview(Clone)"));
        // Three saves at two files each; the overwrite adds none.
        Assert.Equal(6, SaveFiles().Length);
    }

    [Fact]
    public void DeleteAsksThenRemovesBothFilesAndTheRow()
    {
        Play.Load(1);
        Save("kept");
        Save("deleted");
        OpenList();
        // The top row is "deleted", the newer of the two saves.
        string row = LIST + "SavedGamePreview(Clone)/";
        Play.Do("click " + row + "DeleteButton", "click Canvas/Dialogs/ConfirmDialog/NoButton");
        // Refusing the delete keeps both saves' four files.
        Assert.Equal(4, SaveFiles().Length);
        Play.Do("click " + row + "DeleteButton", "click Canvas/Dialogs/ConfirmDialog/YesButton");
        // Read without reopening: the deleted row is gone from the open list at once.
        Assert.Equal(new[] { "kept" }, Rows());
        Assert.Equal(2, SaveFiles().Length);
        Assert.Equal(new[] { "kept" }, OpenList());
    }

    [Fact]
    public void BlankNameMakesNoSaveAndLeavesTheEntryOpen()
    {
        Play.Load(1);
        // The typed name is only spaces.
        Play.Do("click Canvas/MenuButton", "click Canvas/EscMenu/SaveButton", "click Canvas/SaveListPanel/NewSave",
            "type Canvas/SaveListPanel/NewSave/NameInput    ", "click Canvas/SaveListPanel/NewSave/SaveButton");
        // SaveFiles also gives an empty array when the save directory was never made.
        Assert.Empty(SaveFiles());
        Assert.True(Engine.Find("Canvas/SaveListPanel/NewSave/NameInput").activeInHierarchy);
    }

    [Fact]
    public void QuickSaveKeepsOnlyTheLastAndQuickLoadRestoresIt()
    {
        Play.Load(1);
        // The first quick save, on turn 0, is replaced by the second on turn 1.
        Play.Do("key " + Play.Key("QuickSave"));
        Play.EndTurn();
        string quickSaved = Snapshot();
        Play.Do("key " + Play.Key("QuickSave"));
        string[] files = SaveFiles();
        // Two files with the quick save prefix: only one save is kept.
        Assert.Equal(2, files.Length);
        Assert.All(files, f => Assert.StartsWith("QuickSave_", Path.GetFileName(f)));

        Play.EndTurn();
        Assert.Equal(2, Level.Instance.turn);
        // From turn 2, the quick load must bring back the turn 1 state snapshotted before the
        // second quick save.
        Play.Do("key " + Play.Key("QuickLoad"), "wait 1");
        Assert.Equal(quickSaved, Snapshot());
    }

    [Fact]
    public void QuickSaveDuringTheBuildPreviewLoadsTheGameWithoutThePreview()
    {
        // The preview: a ghost hut and a marker (no prefab identifier) on the cell under the pointer.
        const string content = "Canvas/TabSelector/BottomParchment/Tabs/BuildTab/Content";
        Play.Load(1);
        // Taken before the build tab is opened; the loaded game must match it although the quick
        // save was made while the preview was on the map.
        string before = Snapshot();
        Play.Do("click Canvas/TabSelector/TabButtons/BuildTabButton", "click " + content + "/GroupButtons/HousingButton",
            "click " + content + "/Buildings/Content/Small/SmallBuildingButton(Clone)", "enter " + Play.Cell(3, 4),
            "key " + Play.Key("QuickSave"), "click " + Play.Cell(3, 4) + " right");
        Play.EndTurn();
        Play.Do("key " + Play.Key("QuickLoad"), "wait 1");
        Assert.Equal(before, Snapshot());
    }

    [Fact]
    public void SaveOfAnotherVersionLoadsOnlyOnceTheWarningIsConfirmed()
    {
        Play.Load(1);
        // The save is written under one version and read under another, so loading it asks for
        // confirmation.
        GlobalControl.Instance.gameVersion = "0.9.0";
        Save("old");
        GlobalControl.Instance.gameVersion = "1.0.0";
        Play.EndTurn();
        OpenList();

        Play.Do("click " + LIST + "SavedGamePreview(Clone)/LoadButton");
        Assert.Contains("Message: \"" + Translation("DifferentGameVersionWarning") + "\"", Play.Do("show Canvas/Dialogs"));
        Play.Do("click Canvas/Dialogs/ConfirmDialog/NoButton", "wait 1");
        // No keeps the running game at turn 1.
        Assert.Equal(1, Level.Instance.turn);

        Play.Do("click " + LIST + "SavedGamePreview(Clone)/LoadButton", "click Canvas/Dialogs/ConfirmDialog/YesButton", "wait 1");
        // Yes loads the save, made on turn 0.
        Assert.Equal(0, Level.Instance.turn);
    }

    [Fact]
    public void SaveFileOfATypeNoSaveHoldsIsRefused()
    {
        // A save of another person's beside one's own: its .info holds an object of another type.
        string dataPath = Play.Load(1);
        Save("mine");
        Play.Load(0, dataPath);
        // A file of an unrelated serialized type, named like a manual save and placed in the save
        // directory.
        using (FileStream file = File.Create(Path.Combine(dataPath, SaveController.SAVE_DIR_PATH, "ManualSave_other.info")))
            new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(file, new NotASave());
        // Reset after writing, and because the flag is static and shared by every run.
        NotASave.Read = false;

        Play.Do("click Canvas/MainMenu/MainButtons/LoadGameButton");
        // The flag stays false only if listing the saves never deserialized the foreign file.
        Assert.False(NotASave.Read);
        Assert.Equal(new[] { "mine" }, Rows());
    }

    [System.Serializable]
    private class NotASave
    {
        /// <summary>
        /// Static so the test can read it without an instance; only OnDeserialized sets it.
        /// </summary>
        public static bool Read;

        [System.Runtime.Serialization.OnDeserialized]
        private void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            Read = true;
        }
    }

    /// <summary>
    /// A new save made as the player does: menu, save, new save entry, name, save button.
    /// </summary>
    private static void Save(string name)
    {
        Play.Do("click Canvas/MenuButton", "click Canvas/EscMenu/SaveButton", "click Canvas/SaveListPanel/NewSave",
            "type Canvas/SaveListPanel/NewSave/NameInput " + name, "click Canvas/SaveListPanel/NewSave/SaveButton");
    }

    /// <summary>
    /// Opens the level's save list (menu, save; closed first if open, so that it reads the saves
    /// again) and returns the names of its rows.
    /// </summary>
    private static string[] OpenList()
    {
        // The panel is left by its close button and then the menu's resume button.
        if (Engine.Find("Canvas/SaveListPanel").activeInHierarchy)
            Play.Do("click Canvas/SaveListPanel/CloseButton", "click Canvas/EscMenu/ResumeButton");
        Play.Do("click Canvas/MenuButton", "click Canvas/EscMenu/SaveButton");
        return Rows();
    }

    private static string[] Rows()
    {
        // Rows reads the list as it stands, without opening or refreshing it.
        Transform list = Engine.Find(LIST.TrimEnd('/')).transform;
        List<string> names = new List<string>();
        for (int i = 0; i < list.childCount; i++)
        {
            // Only active rows count, so hidden rows are left out.
            if (list.GetChild(i).gameObject.activeSelf)
                names.Add(list.GetChild(i).Find("SaveName").GetComponent<UnityEngine.UI.Text>().text);
        }
        return names.ToArray();
    }

    private static string[] SaveFiles()
    {
        string dir = Path.Combine(Application.persistentDataPath, SaveController.SAVE_DIR_PATH);
        // An empty array when the directory does not exist.
        return Directory.Exists(dir) ? Directory.GetFiles(dir) : new string[0];
    }

    private static int SceneManagerIndex()
    {
        return UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex;
    }

    private static string Translation(string key)
    {
        return Jalmeria.Localization.LocalizationManager.Instance.GetTranslation(key);
    }

    /// <summary>
    /// What a save keeps: the turn; each entity with its cell and state; what each
    /// cell holds; the villagers (alive and dead) with their skills, times and tools; the storage.
    /// </summary>
    private static string Snapshot()
    {
        LevelMap map = Village.Instance.levelMap;
        // The first line holds the turn; entity lines follow, then cells, villagers and storage.
        StringBuilder sb = new StringBuilder("turn " + Level.Instance.turn + "\n");
        List<string> entities = new List<string>();
        // The fish swims on between the snapshot and the check: left out.
        foreach (MapEntity entity in map.GetEntities().Where(e => !(e is Fish)))
        {
            string line = entity.name + " " + entity.positionOnMap.x + "," + entity.positionOnMap.y;
            ItemInstance item = entity.GetComponent<ItemInstance>();
            if (item != null)
                line += " item " + item.Item.name + " x" + item.quantity;
            ToolInstance tool = entity.GetComponent<ToolInstance>();
            if (tool != null)
                line += " uses " + tool.remainingUses + "/" + tool.maxUses;
            Building building = entity.GetComponent<Building>();
            if (building != null)
                line += " structure " + building.CurrentStructure + " built " + building.spentBuildTime;
            Dwelling dwelling = entity.GetComponent<Dwelling>();
            if (dwelling != null)
                line += " beds " + string.Join(",", dwelling.villagers.Select(v => v == null ? "-" : v.name));
            entities.Add(line);
        }
        // Ordinal sort, so the order GetEntities returns before and after a load does not matter.
        entities.Sort(System.StringComparer.Ordinal);
        sb.AppendLine(string.Join("\n", entities));
        // Every cell of the MAP_SIZE by MAP_SIZE map is listed, empty ones included, with the
        // names of what it holds in ordinal order.
        for (int i = 0; i < LevelScene.MAP_SIZE; i++)
        {
            for (int j = 0; j < LevelScene.MAP_SIZE; j++)
            {
                IEnumerable<string> held = map.GetCell(i, j).GetComponentsInChildren<CellElement>().Where(e => !(e.MapEntity is Fish)).Select(e => e.MapEntity.name).OrderBy(n => n, System.StringComparer.Ordinal);
                sb.Append("cell " + i + "," + j + ": " + string.Join(",", held) + "\n");
            }
        }
        // Dead villagers are included, after the living ones.
        foreach (Villager villager in Village.Instance.Villagers.Concat(Village.Instance.DeadVillagers))
        {
            // An unequipped villager's tool shows as "-"; otherwise the tool's name and remaining
            // uses.
            sb.Append(villager.name + " male " + villager.isMale + " time " + villager.actionTime + "/" + villager.turnProducedTime
                + " health " + villager.healthPercentage + " feed " + villager.feedPercentage + " rest " + villager.restPercentage
                + " skills " + string.Join(",", villager.knownSkills.Select(k => k.skill.name + ":" + k.progress))
                + " tool " + (villager.EquippedTool == null ? "-" : villager.EquippedTool.Item.name + " " + villager.EquippedTool.GetComponent<ToolInstance>().remainingUses) + "\n");
        }
        foreach (Warehouse warehouse in map.ListMapEntitiesWithComponent<Warehouse>())
        {
            // Each warehouse's slots in their order, "-" for an unused slot, so a slot moved or
            // emptied changes the string.
            sb.Append("storage " + string.Join(",", warehouse.storageSlots.Select(s => s.Used ? s.Item.name + " x" + s.itemOnMap.quantity : "-")) + "\n");
        }
        return sb.ToString();
    }
}
