// The level scenes: the small UI parts that the tab contents share (requirement icons, time bars,
// star bars, animated action buttons, material selectors and their prefabs).
using Jalmeria;
using Jalmeria.Localization;
using Jalmeria.UI;
using Jalmeria.UI.Build;
using Jalmeria.UI.Craft;
using Jalmeria.UI.Material;
using Jalmeria.UI.Store;
using Jalmeria.UI.Time;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static SceneKit;

public static partial class LevelScene
{
    private static readonly Color NotEnoughMaterialColor = new Color(1f, 0.4f, 0.4f, 1f);
    /// <summary>
    /// The hover tint shared by the required-element row prefab and the building material selector
    /// prefab, so both kinds of row light up in the same pale yellow.
    /// </summary>
    private static readonly Color HoveredRowColor = new Color(1f, 0.95f, 0.7f, 1f);

    // Shared prefabs of the tab contents.
    private static ItemTypeFrame itemTypeFramePrefab;
    /// <summary>
    /// Like the item type frame above, these stay null until BuildSharedPrefabs has run, so any
    /// code that clones them must come after that call.
    /// </summary>
    private static RequiredElementName requiredElementNamePrefab;
    private static RequiredMaterialSelector requiredMaterialSelectorPrefab;
    private static BuildingMaterialSelector buildingMaterialSelectorPrefab;
    private static StoredItemFrame storedItemFramePrefab;

    /// <summary>
    /// Order matters here: the frame prefab and the separator are made before the two selectors,
    /// because both selector prefabs store those same two objects. Changing the frame or the
    /// separator therefore changes both selectors.
    /// </summary>
    private static void BuildSharedPrefabs()
    {
        // A null parent makes the frame a root object, which is then handed to Prefab once all its
        // children and fields are set.
        itemTypeFramePrefab = MakeUI<ItemTypeFrame>("ItemTypeFrame", null);
        itemTypeFramePrefab.itemIcon = MakeImage("Icon", itemTypeFramePrefab.gameObject, "ItemIcon");
        // The tooltip's name and description texts are made with an empty key, so they carry no
        // fixed text from here.
        GameObject toolTip = ToolTip(itemTypeFramePrefab.gameObject);
        itemTypeFramePrefab.toolTipItemNameText = MakeLocalizedText("Name", toolTip, "");
        itemTypeFramePrefab.toolTipItemDescText = MakeLocalizedText("Description", toolTip, "");
        Prefab(itemTypeFramePrefab);

        requiredElementNamePrefab = MakeUI<RequiredElementName>("RequiredElementName", null);
        requiredElementNamePrefab.backgroundImage = requiredElementNamePrefab.gameObject.AddComponent<Image>();
        requiredElementNamePrefab.backgroundImage.sprite = Sprite("RequiredElementRow");
        requiredElementNamePrefab.nameText = MakeLocalizedText("Name", requiredElementNamePrefab.gameObject, "");
        requiredElementNamePrefab.hoveredColor = HoveredRowColor;
        Prefab(requiredElementNamePrefab);

        // One frame prefab and one separator serve both selector types below.
        RequiredMaterialFrame framePrefab = MaterialFramePrefab();
        GameObject separator = Prefab(MakeImage("MaterialSeparator", null).gameObject);
        requiredMaterialSelectorPrefab = MaterialSelectorPrefab<RequiredMaterialSelector>("RequiredMaterialSelector", framePrefab, separator);
        buildingMaterialSelectorPrefab = MaterialSelectorPrefab<BuildingMaterialSelector>("BuildingMaterialSelector", framePrefab, separator);
        // Only the building selector gets a hover colour here; the required-material selector
        // keeps whatever value its class starts with.
        buildingMaterialSelectorPrefab.hoveredColor = HoveredRowColor;

        storedItemFramePrefab = MakeUI<StoredItemFrame>("StoredItemFrame", null);
        GameObject stored = storedItemFramePrefab.gameObject;
        stored.AddComponent<Image>().sprite = Sprite("ItemFrame");
        storedItemFramePrefab.icon = MakeImage("Icon", stored, "ItemIcon");
        // The quantity text is a child of its own background image, not of the frame itself.
        storedItemFramePrefab.quantityText = MakeText("Quantity", MakeImage("QuantityBackground", stored).gameObject);
        GameObject storedToolTip = ToolTip(stored);
        storedItemFramePrefab.toolTipItemNameText = MakeLocalizedText("Name", storedToolTip, "");
        storedItemFramePrefab.toolTipItemDescText = MakeLocalizedText("Description", storedToolTip, "");
        Prefab(storedItemFramePrefab);
    }

    /// <summary>
    /// One choice of material: a button (a click selects it), its icon, the available and required
    /// quantities, the craftable mark, and the item's tooltip.
    /// </summary>
    private static RequiredMaterialFrame MaterialFramePrefab()
    {
        RequiredMaterialFrame frame = MakeUI<RequiredMaterialFrame>("RequiredMaterialFrame", null);
        GameObject go = frame.gameObject;
        Image background = go.AddComponent<Image>();
        background.sprite = Sprite("MaterialFrame");
        // The button's target graphic is the frame's background, so the button's state changes
        // show on the whole frame. A click calls the frame's own Click method.
        frame.button = go.AddComponent<Button>();
        frame.button.targetGraphic = background;
        frame.button.onClick.AddListener(frame.Click);
        frame.icon = MakeImage("Icon", go, "ItemIcon");
        // The quantities box starts with the sufficient sprite. The frame holds both the
        // sufficient and insufficient sprites, and both selected backgrounds, to switch between.
        frame.quantitiesBackgroundImage = MakeImage("Quantities", go, "QuantitySufficient");
        frame.quantitiesText = MakeText("Text", frame.quantitiesBackgroundImage.gameObject);
        // The key is stored on the frame rather than set on the text, since the quantities text is
        // made with plain MakeText.
        frame.quantitiesTextKey = "RequiredMaterialQuantities";
        frame.sufficientQuantitySprite = Sprite("QuantitySufficient");
        frame.insufficientQuantitySprite = Sprite("QuantityInsufficient");
        frame.sufficientQuantitySelectedBackground = Sprite("MaterialFrameSelected");
        frame.insufficientQuantitySelectedBackground = Sprite("MaterialFrameSelectedInsufficient");
        // The craftable mark starts hidden.
        frame.craftableIcon = Inactive(MakeImage("Craftable", go).gameObject);
        GameObject toolTip = ToolTip(go);
        frame.toolTipItemNameText = MakeLocalizedText("Name", toolTip, "");
        frame.toolTipItemDescText = MakeLocalizedText("Description", toolTip, "");
        return Prefab(frame);
    }

    /// <summary>
    /// The generic type lets both selector kinds share this setup while the caller gets the exact
    /// subtype back. That is how BuildSharedPrefabs can set hoveredColor on the building selector's
    /// result.
    /// </summary>
    private static T MaterialSelectorPrefab<T>(string name, RequiredMaterialFrame framePrefab, GameObject separator) where T : RequiredMaterialSelector
    {
        T selector = MakeUI<T>(name, null);
        selector.gameObject.AddComponent<Image>().sprite = Sprite("MaterialRow");
        selector.requiredMaterialFramePrefab = framePrefab;
        selector.requiredMaterialSeparatorPrefab = separator;
        return Prefab(selector);
    }

    private static Text Message(GameObject parent, string name = "Message")
    {
        return MakeText(name, parent);
    }

    /// <summary>
    /// The content object is a child of the scroll object and is handed back through the out
    /// parameter so the caller can fill it. Only the JalmeriaScrollView component is added here.
    /// </summary>
    private static ScrollRect ScrollList(string name, GameObject parent, out GameObject content)
    {
        ScrollRect scroll = MakeUI<ScrollRect>(name, parent);
        scroll.gameObject.AddComponent<JalmeriaScrollView>();
        content = MakeUI("Content", scroll.gameObject);
        return scroll;
    }

    private static RequiredTimeBar RequiredTime(GameObject parent)
    {
        RequiredTimeBar bar = MakeUI<RequiredTimeBar>("RequiredTime", parent);
        // The image starts on the OK sprite, the same one kept in okSprite; koSprite is the other
        // state the bar can show.
        bar.image = MakeImage("Image", bar.gameObject, "RequiredTimeOK");
        bar.timeText = MakeText("Text", bar.gameObject);
        bar.okSprite = Sprite("RequiredTimeOK");
        bar.koSprite = Sprite("RequiredTimeKO");
        return bar;
    }

    private static RequiredSkillIcon RequiredSkill(GameObject parent)
    {
        RequiredSkillIcon icon = MakeUI<RequiredSkillIcon>("RequiredSkill", parent);
        GameObject go = icon.gameObject;
        icon.starsBg = MakeImage("StarsBackground", go, "SkillStarsValid");
        icon.validBgSprite = Sprite("SkillStarsValid");
        icon.invalidBgSprite = Sprite("SkillStarsInvalid");
        icon.icon = MakeImage("Icon", go, "SkillIcon");
        // The star count is fixed at three. The loop names them Star1, Star2 and Star3 (i = 0
        // gives "Star" + 1), all under the stars background so they sit on the valid or invalid
        // backdrop.
        icon.levelStars = new Image[3];
        for (int i = 0; i < 3; i++)
        {
            icon.levelStars[i] = MakeImage("Star" + (i + 1), icon.starsBg.gameObject, "LevelStar");
        }
        icon.noSkillIcon = Sprite("NoSkill");
        GameObject toolTip = ToolTip(go);
        // Only the Text component of the localized name is kept, because the skill icon stores a
        // plain Text.
        icon.toolTipNameText = MakeLocalizedText("Name", toolTip, "").GetComponent<Text>();
        icon.toolTipLevelText = MakeText("Level", toolTip);
        // The tooltip is split into two object groups: one with the NoSkillRequired line, the
        // other with the name and level texts. These are the objects the icon keeps for its
        // no-skill and with-skill cases.
        icon.skillNullTooltipObjects = new GameObject[] { MakeLocalizedText("NoSkill", toolTip, "NoSkillRequired").gameObject };
        icon.skillNotNullTooltipObjects = new GameObject[] { icon.toolTipNameText.gameObject, icon.toolTipLevelText.gameObject };
        return icon;
    }

    private static StorageRequirementIcon StorageRequirement(GameObject parent)
    {
        StorageRequirementIcon icon = MakeUI<StorageRequirementIcon>("StorageRequirement", parent);
        icon.backgroundImage = MakeImage("Background", icon.gameObject, "StorageOK");
        icon.okSprite = Sprite("StorageOK");
        icon.koSprite = Sprite("StorageKO");
        // The tooltip text uses a fixed key and is kept in no field, so it is never changed after
        // it is built.
        MakeLocalizedText("Text", ToolTip(icon.gameObject), "StorageRequirementTooltip");
        return icon;
    }

    private static ToolRequirementIcon ToolRequirement(GameObject parent)
    {
        ToolRequirementIcon icon = MakeUI<ToolRequirementIcon>("ToolRequirement", parent);
        // The background starts on the NoToolRequired sprite. Both that sprite and its light
        // variant are stored so the icon can switch between them.
        icon.backgroundImage = MakeImage("Background", icon.gameObject, "NoToolRequired");
        icon.noToolRequiredSprite = Sprite("NoToolRequired");
        icon.noToolRequiredSpriteLight = Sprite("NoToolRequiredLight");
        icon.requiredUsesText = MakeText("RequiredUses", icon.gameObject);
        return icon;
    }

    /// <summary>
    /// Each star image starts on the off sprite. For example, starCount 5 makes Star1 to Star5, and
    /// a count of zero or less makes none. The images are added as children, not stored in a field;
    /// the bar only receives the on and off sprites.
    /// </summary>
    private static BuildingStarBar StarBar(string name, GameObject parent, int starCount)
    {
        BuildingStarBar bar = MakeUI<BuildingStarBar>(name, parent);
        bar.onSprite = Sprite("StarOn");
        bar.offSprite = Sprite("StarOff");
        for (int i = 0; i < starCount; i++)
        {
            MakeImage("Star" + (i + 1), bar.gameObject, "StarOff");
        }
        return bar;
    }

    /// <summary>
    /// A button that runs its action at once (the action starts the button's progress animation,
    /// ProgressBarAnim: a mask growing over a fill image, its first child).
    /// </summary>
    private static ProgressBarAnim AnimatedButton(string name, GameObject parent, UnityAction onClick, string labelKey, out Button button)
    {
        // The button is fixed at 200 by 40, and its progress child has the same height.
        button = MakeButton(name, parent, onClick);
        ((RectTransform)button.transform).sizeDelta = new Vector2(200, 40);
        MakeLocalizedText("Label", button.gameObject, labelKey);
        GameObject progress = MakeUI("Progress", button.gameObject);
        ((RectTransform)progress.transform).sizeDelta = new Vector2(0, 40);
        progress.AddComponent<Mask>();
        ProgressBarAnim anim = progress.AddComponent<ProgressBarAnim>();
        // Fill is added after the animation component but is still Progress's only and therefore
        // first child, which is where ProgressBarAnim finds it.
        MakeImage("Fill", progress, "ProgressFill");
        return anim;
    }

    /// <summary>
    /// A slider choosing an amount of time (from 0 to the villager's day), with its text.
    /// </summary>
    private static SelectTimeAmountBar SelectTime(GameObject parent)
    {
        SelectTimeAmountBar bar = MakeUI<SelectTimeAmountBar>("SelectTime", parent);
        bar.timeToSpendBackgroundImage = MakeImage("Background", bar.gameObject, "TimeToSpendOK");
        bar.timeToSpendBgOKSprite = Sprite("TimeToSpendOK");
        bar.timeToSpendBgKOSprite = Sprite("TimeToSpendKO");
        bar.spendTimeSlider = MakeUI<Slider>("Slider", bar.gameObject);
        // The slider takes whole values from 0 up to villagerMaxActionTimePerTurn. That maximum is
        // read once when the bar is built, so the slider does not follow the constant if it
        // changes later.
        bar.spendTimeSlider.wholeNumbers = true;
        bar.spendTimeSlider.minValue = 0;
        bar.spendTimeSlider.maxValue = gameConstants.villagerMaxActionTimePerTurn;
        // The new value is discarded; the bar is only told that the slider moved and reads the
        // value from the slider itself.
        bar.spendTimeSlider.onValueChanged.AddListener(value => bar.OnTimeSliderValueChange());
        bar.currentReqTimeText = MakeText("Time", bar.gameObject);
        return bar;
    }

    /// <summary>
    /// The ghost-building cell markers of the build tool: one cell, an outlined sprite.
    /// </summary>
    private static Jalmeria.Map.MapEntity CellMarkerPrefab(string name)
    {
        // The entity is given an empty array of physical spaces.
        Jalmeria.Map.MapEntity entity = NewEntity(name, 1, 1, 0, new Jalmeria.Map.Physics.PhysicalSpace[0]);
        Jalmeria.Map.Renderer.SimpleRenderer renderer = entity.gameObject.AddComponent<Jalmeria.Map.Renderer.SimpleRenderer>();
        GameObject graphics = Make("Graphics_" + name);
        graphics.AddComponent<Jalmeria.Map.Graphics.SimpleRendererGraphics>();
        // The skin is named Skin0 under the graphics object. Its sprite is looked up by the
        // marker's own name, and it carries an Outline component.
        GameObject skin = Make("Skin0", graphics);
        skin.AddComponent<SpriteRenderer>().sprite = Sprite(name);
        skin.AddComponent<OutlineEffect.Outline>();
        // The graphics object is turned into a prefab on its own, and the renderer points at its
        // SimpleRendererGraphics component.
        renderer.graphics = Prefab(graphics).GetComponent<Jalmeria.Map.Graphics.SimpleRendererGraphics>();
        // A new, empty UnityEvent is assigned so onFadeInCompleted is not left null on the prefab.
        renderer.onFadeInCompleted = new UnityEvent();
        return Prefab(entity);
    }
}
