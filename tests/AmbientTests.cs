using System.Linq;
using System.Reflection;
using Jalmeria;
using Jalmeria.Map;
using Jalmeria.UI;
using Jalmeria.UI.Tab;
using Jalmeria.Village.Manager;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Village = Jalmeria.Village.Village;

/// <summary>
/// Issue 18: the camera, the tabs and tooltips, alerts, the HUD keys, the ambient life of the map
/// and the developer scripts.
/// </summary>
public class AmbientTests
{
    private const string TabButtons = "Canvas/TabSelector/TabButtons";
    private const string EndTurnButton = "Canvas/Calendar/EndTurnButton";

    private static Vector2 Camera()
    {
        return MainCamera.Instance.transform.localPosition;
    }

    private static void AssertCamera(float x, float y)
    {
        Vector3 position = MainCamera.Instance.transform.localPosition;
        Assert.Equal(x, position.x, 3);
        Assert.Equal(y, position.y, 3);
    }

    private static object Private(object target, string field)
    {
        return target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
    }

    private static object CurrentTool()
    {
        return Private(Village.Instance.mapInteractionManager, "currentTool");
    }

    private static string TabTitle()
    {
        return Play.Text("Canvas/TabSelector/TabTitle");
    }

    [Fact]
    public void CameraKeysAndRightDragMoveTheViewWithinTheWorldLimits()
    {
        Play.Load(1);
        // The view (1920 x 1080) stays inside the limits (2400 x 1600 around (0, -176)): its centre
        // from (-240, -436) to (240, 84). The camera moves 600 a second while a key is held.
        AssertCamera(0, -176);
        Play.Do("key " + Play.Key("Right"));
        AssertCamera(10, -176);
        Play.Do("key " + Play.Key("Right") + " 2", "key " + Play.Key("Up2") + " 1");
        AssertCamera(240, 84);
        Play.Do("key " + Play.Key("Left2") + " 1");
        AssertCamera(-240, 84);

        // The map follows the pointer on a right-button drag (one cell: 44 right, 22 up); the left
        // button is the tool's.
        Play.Do("drag " + Play.Cell(4, 3) + " " + Play.Cell(3, 3) + " right");
        AssertCamera(-196, 62);
        Play.Do("drag " + Play.Cell(4, 3) + " " + Play.Cell(3, 3));
        AssertCamera(-196, 62);
        Play.Do("key " + Play.Key("Down") + " 2");
        AssertCamera(-196, -436);
    }

    [Fact]
    public void WhileABlockerHoldsMapInputTheCameraFollowsItsEntityAndTheKeysAreIgnored()
    {
        Play.Load(1);
        // The menu holds the interaction blocker: map input stops, tab hotkeys too.
        Play.Do("click Canvas/MenuButton");
        Assert.False(InteractionManager.Instance.MapInteractionPermitted);
        Assert.Equal(1, InteractionManager.Instance.EnabledInteractionBlockerCount);
        Play.Do("key " + Play.Key("Right") + " 1", "drag " + Play.Cell(4, 3) + " " + Play.Cell(3, 3) + " right", "key " + Play.Key("Tab1"));
        AssertCamera(0, -176);
        Assert.Null(UIManager.Instance.tabSelector.SelectedTabItem);

        // The camera centres on the followed entity's sprite: the rock at (5, 6).
        MapEntity rock = Village.Instance.levelMap.GetCell(5, 6).ListElements().Select(e => e.MapEntity).First(e => e.name == "Rock");
        MainCamera.Instance.FollowedMapEntity = rock;
        Play.Do("wait 1");
        Vector2 rockSprite = MapUtility.GetElementFromEntity(Village.Instance.levelMap.GetCell(5, 6), rock).GetComponentInChildren<SpriteRenderer>().transform.position;
        Assert.True((rockSprite - Camera()).magnitude < 0.01f, Camera() + " " + rockSprite);

        MainCamera.Instance.StopFollowingMapEntity();
        Play.Do("key " + Play.Key("Menu"));
        Assert.True(InteractionManager.Instance.MapInteractionPermitted);
        Vector2 before = Camera();
        Play.Do("key " + Play.Key("Right"));
        AssertCamera(before.x + 10, before.y);
    }

    [Fact]
    public void TabKeysOpenTheTabsWithTheirMapToolsAndButtonsPreviewTheTitles()
    {
        Play.Load(1);
        Play.Do("enter " + TabButtons + "/CraftTabButton");
        Assert.Equal("Craft", TabTitle());
        Play.Do("exit " + TabButtons + "/CraftTabButton");
        Assert.Equal("Village", TabTitle());

        Play.Do("key " + Play.Key("Tab1"));
        Assert.Equal("BuildTab", UIManager.Instance.tabSelector.SelectedTabItem.name);
        Assert.IsType<BuildTool>(CurrentTool());
        Assert.False(Engine.Find(TabButtons).activeSelf);
        Assert.True(Engine.Find("Canvas/TabSelector/BottomParchment/Tabs/BuildTab/Content").activeInHierarchy);
        Assert.Equal("Build", TabTitle());

        // Another tab's key while one is open switches to it; its own key again closes it.
        Play.Do("key " + Play.Key("Tab3"));
        Assert.IsType<HarvestTool>(CurrentTool());
        Assert.False(Engine.Find("Canvas/TabSelector/BottomParchment/Tabs/BuildTab/Content").activeSelf);
        Play.Do("key " + Play.Key("Tab3"));
        Assert.Null(UIManager.Instance.tabSelector.SelectedTabItem);
        Assert.IsType<SelectionTool>(CurrentTool());
        Assert.True(Engine.Find(TabButtons).activeSelf);
        Assert.Equal("Village", TabTitle());

        // A tab whose button is disabled ignores its key.
        Engine.Find("Canvas/TabSelector/BottomParchment/Tabs/RecycleTab/Button").GetComponent<Button>().interactable = false;
        Play.Do("key " + Play.Key("Tab8"));
        Assert.Null(UIManager.Instance.tabSelector.SelectedTabItem);
    }

    [Fact]
    public void TooltipShownOnHoverIsClearedByItsKeyAndDebugInfoTogglesTheFrameRate()
    {
        Play.Load(1);
        GameObject toolTip = Engine.Find(EndTurnButton + "/ToolTip");
        Play.Do("enter " + EndTurnButton);
        Assert.Same(ToolTipLayer.Instance.transform, toolTip.transform.parent);
        Assert.Contains("End the turn", Play.Do("show Canvas/ToolTipLayer"));
        Play.Do("key " + Play.Key("CleanTooltips"));
        Assert.False(toolTip.activeSelf);
        Play.Do("exit " + EndTurnButton);
        Assert.Same(Engine.Find(EndTurnButton).transform, toolTip.transform.parent);

        // Shown again, then cleared by a tab key.
        Play.Do("enter " + EndTurnButton, "key " + Play.Key("Tab2"));
        Assert.False(toolTip.activeSelf);

        Play.Do("key " + Play.Key("DebugInfo"));
        Assert.Matches("^FPSCount: \"6[0-9]\"", Play.Do("show Canvas/FPSCount"));
        Play.Do("key " + Play.Key("DebugInfo"));
        Assert.False(Engine.Find("Canvas/FPSCount").activeSelf);

        // A villager's state indicator shows its value.
        Play.Do("click Canvas/TopBar/VillagerSelector", "enter Canvas/TopParchment/VillagerList/Content/VillagerListItem(Clone)#1/States/Health");
        Assert.Contains("Text: \"Health: 100%\"", Play.Do("show Canvas/ToolTipLayer"));
    }

    [Fact]
    public void AlertFlickersUntilHoveredAndAClickRemovesIt()
    {
        Play.Load(1);
        const string alert = "Canvas/Alerts/NewcomersAlert(Clone)";
        Image image = Engine.Find(alert).GetComponent<Image>();
        Play.Do("wait 1");
        Assert.Same(UIManager.Instance.alertFlickerMaterial, image.material);
        Play.Do("enter " + alert, "exit " + alert);
        Assert.Same(UIManager.Instance.defaultSpriteMaterial, image.material);
        Play.Do("click " + alert);
        Assert.Null(Engine.Find(alert));
        Assert.Equal(0, Engine.Find("Canvas/Alerts").transform.childCount);
    }

    [Fact]
    public void CrittersAppearOnGrassAndLeaveAndTheFishSwimsItsPath()
    {
        Play.Load(1);
        LevelMap map = Village.Instance.levelMap;
        Fish fish = map.ListMapEntitiesWithComponent<Fish>(true).Single();
        Assert.Equal(new Vector2I(7, 6), fish.basePosition);
        // Two cells up the coast at half a cell a second, a cell's time there, and back.
        Play.Do("wait 3");
        Assert.Equal(new Vector2I(7, 4), fish.positionOnMap);
        Assert.Same(fish, MapUtility.GetEntityComponentInCell<Fish>(map.GetCell(7, 4)));
        Play.Do("wait 4");
        Assert.Equal(new Vector2I(7, 5), fish.positionOnMap);

        // A rabbit every 20 to 40 s, on a cell that holds grass only.
        Play.Do("wait 41");
        MapEntity[] rabbits = map.GetEntities().Where(e => e.name.StartsWith("Rabbit")).ToArray();
        Assert.NotEmpty(rabbits);
        foreach (MapEntity rabbit in rabbits)
        {
            Assert.Equal(new[] { "Grass", "Rabbit(Clone)" }, map.GetCell(rabbit.positionOnMap).ListElements().Select(e => e.MapEntity.name).ToArray());
        }
        // The end of its animation takes it away.
        MapUtility.GetElementFromEntity(map.GetCell(rabbits[0].positionOnMap), rabbits[0]).GetComponentInChildren<CritterDestroyer>().DestroyCritter();
        Play.Do("wait 1");
        Assert.DoesNotContain(rabbits[0], map.GetEntities());
    }

    [Fact]
    public void DeveloperScriptsDoWhatTheyDoOnTheirKeys()
    {
        Play.Load(3);
        LevelMap map = Village.Instance.levelMap;
        Assert.NotNull(Engine.Find("Canvas/DevPanel/Placeholder(Clone)"));

        // N: the next turn of plant growth; the young berry bush at (3, 6) grows up in 2 turns.
        Play.Do("key N", "key N", "wait 2");
        Assert.Equal(2, Level.Instance.turn);
        Assert.Contains("Label: \"Turn: 2\"", Play.Do("show Canvas/DevPanel"));
        Assert.NotNull(map.GetCell(3, 6).ListElements().FirstOrDefault(e => e.MapEntity.name == "BerryBush"));

        // Space: the map drawn again piece by piece.
        int pieces = map.Cells.GetComponentsInChildren<CellElement>(true).Length;
        Play.Do("key Space");
        Assert.InRange(map.Cells.GetComponentsInChildren<CellElement>().Length, 1, pieces - 1);
        Play.Do("wait 10");
        Assert.Equal(pieces, map.Cells.GetComponentsInChildren<CellElement>().Length);

        // The first closing of the tutorial manual starts the autoplay, a turn a second (from the
        // end of its fade, 0.3 s); closing it again starts no second one.
        string[] openAndClose = { "click Canvas/MenuButton", "click Canvas/EscMenu/HelpButton", "click Canvas/TutorialManual/CloseButton" };
        Play.Do(openAndClose);
        Play.Do("wait 2.5");
        Assert.Equal(4, Level.Instance.turn);
        Play.Do(openAndClose);
        Play.Do("wait 2");
        Assert.Equal(8, Level.Instance.turn);

        // A sprite flown along a path on A, put back on B; another walks across the cells on A.
        Transform flown = Engine.Find("FlownSprite").transform;
        Play.Do("key A", "wait 1");
        Assert.Equal(new Vector2(300, 100), (Vector2)flown.position);
        Assert.Equal(1f, flown.GetComponent<SpriteRenderer>().color.a);
        Assert.Equal(map.GetCell(2, 3).GetCellLineIndex(), Engine.Find("Walker").GetComponent<SpriteRenderer>().sortingOrder);
        Play.Do("key B");
        Assert.Equal(Vector2.zero, (Vector2)flown.position);
        Assert.Equal(0f, flown.GetComponent<SpriteRenderer>().color.a);
        // A held down flies it once, in its second.
        Play.Do("key A 0.5", "wait 0.1");
        Assert.Equal(new Vector2(300, 100), (Vector2)flown.position);
    }
}
