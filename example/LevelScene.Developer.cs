// The developers' test scene (3): the sandbox level of scene 1 with the objects that hold the
// developers' scripts. N plays a turn of plant growth, Space starts the camera travelling and
// draws the map again piece by piece, A flies a sprite along a path and walks another across the
// cells, B puts the flown sprite back; the first closing of the tutorial manual starts the plant
// autoplay (a turn a second).
using Jalmeria;
using Jalmeria.Map.Plant;
using Jalmeria.Misc;
using Jalmeria.PrefabInstanciers;
using Jalmeria.UI;
using UnityEngine;
using UnityEngine.Events;
using static SceneKit;

public static partial class LevelScene
{
    /// <summary>
    /// Scene 3: the sandbox level with the developers' scripts.
    /// </summary>
    public static void BuildDeveloper()
    {
        Build(true);

        // The plant experiment's button: it plays a turn, on a click or on N, and shows the turn.
        UnityEngine.UI.Button button = MakeButton("DevPanel", canvas, null, "Turn: 0");
        GameObject panel = button.gameObject;
        PlantExperiments plants = panel.AddComponent<PlantExperiments>();
        plants.levelMap = levelMap;
        plants.autoplayDelay = 1;
        button.onClick.AddListener(plants.NextTurn);
        ActionOnKeyPress nextTurnKey = panel.AddComponent<ActionOnKeyPress>();
        nextTurnKey.key = KeyCode.N;
        nextTurnKey.action = new UnityEvent();
        nextTurnKey.action.AddListener(plants.NextTurn);
        panel.AddComponent<PrefabInstancier>().prefab = Prefab(MakeImage("Placeholder", null).gameObject);
        SpriteOrderAnim spriteOrder = panel.AddComponent<SpriteOrderAnim>();
        spriteOrder.levelMap = levelMap;
        spriteOrder.delay = 0.01f;

        OnFirstClosing firstClosing = canvas.transform.Find("TutorialManual").gameObject.AddComponent<OnFirstClosing>();
        firstClosing.onFirstClosing = new UnityEvent();
        firstClosing.onFirstClosing.AddListener(plants.Autoplay);

        // The camera's animator plays the travelling.
        mainCamera.gameObject.AddComponent<CameraTravelling>();

        SpriteRenderer flown = Make<SpriteRenderer>("FlownSprite");
        flown.sprite = Sprite("FlownSprite");
        flown.color = new Color(1, 1, 1, 0);
        TestDOTween tween = flown.gameObject.AddComponent<TestDOTween>();
        tween.dest = new Vector2(300, 100);
        tween.dy = 50;
        tween.duration = 1;

        SpriteRenderer walker = Make<SpriteRenderer>("Walker");
        walker.sprite = Sprite("Walker");
        TestAnimMove move = walker.gameObject.AddComponent<TestAnimMove>();
        move.levelMap = levelMap;
        move.startCellCoords = new Vector2I(0, 3);
        move.directionInCell = new Vector2I(1, 0);
        move.speed = 1;
        move.distBeforeCellChange = 10;
    }
}
