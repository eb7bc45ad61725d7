using System;
using System.Collections.Generic;
using System.Linq;
using Jalmeria;
using Jalmeria.Building;
using Jalmeria.Map;
using Jalmeria.Map.Animation;
using Jalmeria.Storm;
using Jalmeria.UI;
using Jalmeria.UI.Dialog;
using Jalmeria.Village;
using UnityEngine;
using Xunit;
using Village = Jalmeria.Village.Village;

/// <summary>
/// Storms, newcomers and scripted scenario turns (issue 7). A stormy night lasts longer: the
/// scene starts the storm 1 s into the night and the night slows down while it plays.
/// </summary>
public class StormTests : FailsOnLoggedExceptions
{
    private static LevelMap Map { get { return Village.Instance.levelMap; } }

    private static List<T> OnMap<T>() where T : Component
    {
        return Map.ListMapEntitiesWithComponent<T>(true).Where(e => e != null).ToList();
    }

    private static Building BuildingNamed(string name)
    {
        return OnMap<Building>().FirstOrDefault(b => b.name == name);
    }

    private static int Count(string entityName)
    {
        return OnMap<MapEntity>().Count(e => e.name.StartsWith(entityName));
    }

    private static void RunUntil(Func<bool> done, float maxSeconds = 90)
    {
        for (float t = 0; t < maxSeconds && !done(); t += 0.25f)
            Play.Do("wait 0.25");
        Assert.True(done());
    }

    private static bool NightOver()
    {
        return TurnComponent.Instance.button.enabled && InteractionManager.Instance.UIInteractionPermitted;
    }

    /// <summary>
    /// The end-turn button, then the Confirm key when the dialog asks.
    /// </summary>
    private static void EndTurn()
    {
        Play.Do("click Canvas/Calendar/EndTurnButton");
        if (DialogManager.Instance.confirmDialog.gameObject.activeInHierarchy)
            Play.Do("key " + Play.Key("Confirm"));
    }

    private static string Alerts()
    {
        return Play.Do("show Canvas/Alerts");
    }

    private static int Occurrences(string text, string part)
    {
        return text.Split(new[] { part }, StringSplitOptions.None).Length - 1;
    }

    [Fact]
    public void ScenarioTurnsBringTheirEventAndStormOnTheirTurn()
    {
        Play.Load(2);
        InfoDialog info = DialogManager.Instance.infoDialog;

        // Night 1: no storm, no event.
        EndTurn();
        RunUntil(NightOver);
        Assert.Equal(1, Level.Instance.turn);
        Assert.DoesNotContain("StormAlert", Alerts());
        Assert.False(info.gameObject.activeInHierarchy);

        // Night 2: the wind storm (damage 4 against resistance 2) damages every building and blows
        // away those at 2 or less (the workshop, fishing hut and farm); then the third day's message.
        Dictionary<Building, int> before = OnMap<Building>().ToDictionary(b => b, b => b.CurrentStructure);
        int weak = before.Values.Count(s => s <= 2);
        EndTurn();
        // Those at 0 are blown away one by one, a second apart.
        RunUntil(() => OnMap<Building>().Count < before.Count);
        Assert.Equal(before.Count - 1, OnMap<Building>().Count);
        RunUntil(NightOver);
        Assert.Equal(2, Level.Instance.turn);
        string alerts = Alerts();
        Assert.Contains("Type: \"Storm: Wind storm\"", alerts);
        Assert.Contains("DamagedBuildings: \"Damaged buildings: " + before.Count + "\"", alerts);
        Assert.Contains("DestroyedBuildingsAlert(Clone)\n    QuantityBackground\n      Quantity: \"" + weak + "\"", alerts);
        Assert.Equal(before.Count - weak, OnMap<Building>().Count);
        Assert.All(OnMap<Building>(), b => Assert.Equal(before[b] - 2, b.CurrentStructure));
        Assert.Contains("Last night's wind storm has passed", Play.Do("show Canvas/Dialogs/InfoDialog"));
        Play.Do("click Canvas/Dialogs/InfoDialog/OkButton");

        // Night 3: no storm; the fourth day's warning, spoken by Aldo, which a click closes once
        // it has been read for 2 s.
        EndTurn();
        RunUntil(() => VillagerDialogPanel.Instance.gameObject.activeSelf);
        string speaking = Play.Do("show Canvas/Dialogs/VillagerDialogPanel");
        Assert.Contains("Name: \"Aldo\"", speaking);
        Assert.Contains("Text: \"\\\"The sky darkens: a tornado will cross the island tonight.\\\"\"", speaking);
        Play.Do("click Canvas/Dialogs/VillagerDialogPanel");
        Assert.True(VillagerDialogPanel.Instance.gameObject.activeSelf);
        Play.Do("wait 2", "click Canvas/Dialogs/VillagerDialogPanel");
        Assert.False(VillagerDialogPanel.Instance.gameObject.activeSelf);
        RunUntil(NightOver);
        Assert.Equal(3, Level.Instance.turn);
        Assert.Equal(1, Occurrences(Alerts(), "StormAlert(Clone)"));

        // Night 4: the tornado crosses the map with the map's input locked, then leaves.
        EndTurn();
        RunUntil(() => Count("Tornado") > 0, 5);
        Assert.False(InteractionManager.Instance.MapInteractionPermitted);
        RunUntil(NightOver);
        Assert.Equal(4, Level.Instance.turn);
        Assert.Equal(0, Count("Tornado"));
        Assert.True(InteractionManager.Instance.MapInteractionPermitted);
        Assert.Contains("Type: \"Storm: Tornado\"", Alerts());
        Assert.False(info.gameObject.activeInHierarchy);
    }

    [Fact]
    public void TornadoDamagesWhatItCrossesOnceAndTurnsBuildingsAtZeroToRubble()
    {
        Play.Load(1);
        Tornado storm = Engine.Find("Level/Storms/Tornado").GetComponent<Tornado>();
        List<Sprite> damaged = new List<Sprite>(), destroyed = new List<Sprite>();
        int callbacks = 0;
        int trees = Count("Tree"), bushes = Count("BerryBush");

        storm.Execute(() => callbacks++, damaged, destroyed);
        Assert.False(InteractionManager.Instance.MapInteractionPermitted);
        // Its path, set before it sets off: two cells of the warehouse and a third, the farm, the
        // rock, the stump, the young bush, the berry bush, a tree.
        MapEntity tornado = OnMap<MovingOnGround>().Single(m => m.name.StartsWith("Tornado")).GetComponent<MapEntity>();
        Map.MoveEntityOnMap(tornado, new Vector2I(2, 1));
        tornado.GetComponent<MovingOnGround>().path = new[] { new Vector2I(2, 1), new Vector2I(2, 3), new Vector2I(5, 3), new Vector2I(5, 6), new Vector2I(2, 6), new Vector2I(2, 7) };

        RunUntil(() => callbacks > 0, 10);
        // The warehouse is damaged once (4 - 2), the farm (2) is turned to rubble on its cell.
        Assert.Equal(2, BuildingNamed("Warehouse").CurrentStructure);
        Assert.Null(BuildingNamed("Farm"));
        Assert.Contains(MapUtility.ListEntitiesOnCell(Map.GetCell(5, 3)), e => e.name.StartsWith("Rubble1x1"));
        Assert.Equal(new[] { "BuildingFarm", "BuildingWarehouse" }, damaged.Select(s => s.name).OrderBy(s => s));
        Assert.Equal(new[] { "BuildingFarm" }, destroyed.Select(s => s.name));
        Assert.True(InteractionManager.Instance.MapInteractionPermitted);

        // The tree it crossed falls, the bush fades; the rock and the young bush stay.
        Play.Do("wait 4");
        Assert.Equal(0, Count("Tornado"));
        Assert.Equal(trees - 1, Count("Tree"));
        Assert.Equal(bushes - 1, Count("BerryBush"));
        Assert.Equal(1, Count("Rock"));
        Assert.Equal(1, Count("YoungBerryBush"));
        Assert.Equal(1, callbacks);
    }

    [Fact]
    public void RaftBringsNewcomersIntoTheVillageAndEndsTheTurn()
    {
        Play.Load(1);
        Play.NoStorms();
        SandboxLevel level = (SandboxLevel)Level.Instance;
        List<Villager> waiting = level.newcomersList.GetComponentsInChildren<Villager>().ToList();

        // A raft within 3 to 5 nights: it leaves at dawn with one or two of them.
        for (int night = 0; night < 5 && Count("Raft") == 0; night++)
        {
            EndTurn();
            RunUntil(() => NightOver() || Count("Raft") > 0);
        }
        Assert.Equal(1, Count("Raft"));
        MapEntity raft = OnMap<MovingOnWater>().Single().GetComponent<MapEntity>();
        Villager[] aboard = waiting.Where(v => v.transform.parent != level.newcomersList.transform).ToArray();
        Assert.InRange(aboard.Length, 1, 2);
        Assert.All(aboard, v => Assert.DoesNotContain(v, Village.Instance.Villagers));
        Assert.False(InteractionManager.Instance.MapInteractionPermitted);
        Assert.False(InteractionManager.Instance.UIInteractionPermitted);
        Assert.Same(raft, MainCamera.Instance.FollowedMapEntity);

        // It lands on the beach (no tab open): they join with a full day's time, the turn ends, the
        // raft fades.
        RunUntil(NightOver, 10);
        Assert.Equal(level.raftDestPos, raft.positionOnMap);
        Assert.All(aboard, v => Assert.Contains(v, Village.Instance.Villagers));
        Assert.All(aboard, v => Assert.Equal(GameConstants.Instance.villagerMaxActionTimePerTurn, v.actionTime));
        Assert.True(InteractionManager.Instance.MapInteractionPermitted);
        Assert.Null(MainCamera.Instance.FollowedMapEntity);
        string alerts = Alerts();
        string newcomers = alerts.Substring(alerts.LastIndexOf("NewcomersAlert(Clone)"));
        Assert.All(aboard, v => Assert.Contains("Name: \"" + v.name + "\"", newcomers));
        Play.Do("wait 2");
        Assert.Equal(0, Count("Raft"));
    }

    [Fact]
    public void ARaftSentBackMidwayTurnsFromTheCellItIsOn()
    {
        Play.Load(1);
        Play.NoStorms();
        for (int night = 0; night < 5 && Count("Raft") == 0; night++)
        {
            EndTurn();
            RunUntil(() => NightOver() || Count("Raft") > 0);
        }
        MapEntity raft = OnMap<MovingOnWater>().Single().GetComponent<MapEntity>();

        // Half way down the coast, from (7, 0) to (7, 4), it is sent back to (7, 1): it lands there.
        RunUntil(() => raft.positionOnMap == new Vector2I(7, 2), 5);
        raft.GetComponent<MovingOnWater>().Go(Map.GetCell(7, 1));
        RunUntil(NightOver, 5);
        Assert.Equal(new Vector2I(7, 1), raft.positionOnMap);
    }
}
