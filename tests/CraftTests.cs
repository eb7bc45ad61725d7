/*
 * Drives the craft tab through the Play helpers and checks what a craft changes. Each test loads
 * scene 1 first, then clicks the craft tab and the craft button and waits so the craft can finish.
 * It then reads stock, the new tool's uses, action time, the Crafting skill, the alert container
 * and the unlocks. The helper methods only read state. The one exception is UnlockPickaxe, which
 * must run after the load and before the tab is opened so the pickaxe button is built into the
 * list.
 */
using System.Collections.Generic;
using System.Linq;
using Jalmeria;
using Jalmeria.Building;
using Jalmeria.Item;
using Jalmeria.Item.Tool;
using Jalmeria.Map;
using Jalmeria.UI.Alert;
using Jalmeria.UI.Craft;
using Jalmeria.UI.VillagerUI;
using Jalmeria.Village;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Village = Jalmeria.Village.Village;

public class CraftTests
{
    private const string Content = "Canvas/TabSelector/BottomParchment/Tabs/CraftTab/Content";
    private const string CraftButton = Content + "/SelectedRecipe/CraftButton";
    // The recipe buttons in list order: the axe, the pickaxe (once unlocked), the cord.
    private const string Recipe = Content + "/Recipes/CraftRecipeButton(Clone)#";

    /// <summary>
    /// Reads the progress of the villager's Crafting skill; First throws if the villager has no
    /// skill of that name.
    /// </summary>
    private static float Crafting(Villager villager)
    {
        return villager.knownSkills.First(k => k.skill.name == "Crafting").progress;
    }

    /// <summary>
    /// The instances come back as a fresh list, so a later Except can pick out the newly created
    /// one by reference.
    /// </summary>
    private static List<ItemInstance> Items(string itemName)
    {
        return Village.Instance.GetItemInstances().Where(x => x.Item.name == itemName).ToList();
    }

    private static string Message()
    {
        return Play.Text(Content + "/SelectedRecipe/Message");
    }

    private static string RecipeName()
    {
        return Play.Text(Content + "/Name");
    }

    /// <summary>
    /// Every component of type T under the alert container, inactive children excluded, so the
    /// count only holds alerts currently shown.
    /// </summary>
    private static List<T> Alerts<T>() where T : Component
    {
        return Village.Instance.eventReportManager.alertContainer.GetComponentsInChildren<T>().ToList();
    }

    /// <summary>
    /// Gives Aldo the crafting level that unlocks the pickaxe, as a skill-up does.
    /// </summary>
    private static void UnlockPickaxe()
    {
        // Setting progress directly posts no skill-up, and unlocks are only looked for at a
        // skill-up, so CheckForNewUnlocks is called by hand.
        Play.Villager("Aldo").knownSkills.First(k => k.skill.name == "Crafting").progress = 1f;
        Village.Instance.CheckForNewUnlocks();
    }

    [Fact]
    public void CraftingAnAxeStoresItWithItsUsesSpendsTimeAndRaisesTheSkill()
    {
        Play.Load(1);
        Villager aldo = Play.Villager("Aldo");
        // Taken before the craft so that Except below leaves exactly the new axe; Single fails if
        // none or several were made.
        List<ItemInstance> axesBefore = Items("StoneAxe");
        Assert.Equal(5, Play.Quantity("OakWood"));
        Assert.Equal(4, Play.Quantity("Stone"));
        // Recipe 1 of the first group is the pickaxe; it must start locked for the unlock alert
        // below to mean anything.
        Assert.False(Village.Instance.unlocksManager.IsUnlocked(Database.Instance.craftRecipeLists[0].groups[0].recipes[1]));

        Play.Do("click Canvas/TabSelector/TabButtons/CraftTabButton", "click " + CraftButton, "wait 3");

        // Two oak wood and a stone used; the new axe in storage. Its uses: per material line, one
        // point plus the material's strength (oak 2, granite 3), times the multiplier 2.
        Assert.Equal(3, Play.Quantity("OakWood"));
        Assert.Equal(3, Play.Quantity("Stone"));
        ToolInstance axe = Items("StoneAxe").Except(axesBefore).Single().GetComponent<ToolInstance>();
        Assert.Equal(14, axe.maxUses);
        Assert.Equal(14, axe.remainingUses);
        Assert.Contains(axe.GetComponent<ItemOnMap>(), Village.Instance.Warehouses[0].storageSlots.Select(s => s.itemOnMap));
        // Unskilled (0.8): twice the 3 h; the skill gains 6 / 20 and crosses level 1.
        Assert.Equal(4, aldo.actionTime);
        // 0.8 + 6/20 = 1.1, compared to three decimals because the progress is a float.
        Assert.Equal(1.1f, Crafting(aldo), 3);
        SkillUpAlert skillUp = Alerts<SkillUpAlert>().Single();
        Assert.Same(aldo, skillUp.report.villager);
        Assert.Equal(1, skillUp.report.reachedLevel);
        Assert.Equal("Reached level: Adept", skillUp.reachedLevelText.text);
        Assert.Equal("StonePickaxe", Alerts<NewCraftRecipesAlert>().Single().report.newRecipes.Single().name);
        // The pickaxe is now listed between the axe and the cord.
        Assert.Equal(3, Engine.Find(Content + "/Recipes").GetComponentsInChildren<CraftRecipeButton>().Length);
        // After the wait the craft must have handed input back to the UI.
        Assert.True(InteractionManager.Instance.UIInteractionPermitted);
    }

    /// <summary>
    /// Each case gains 0.3: 0.5 + 0.3 = 0.8 stays under level 1; 1.95 + 0.3 = 2.25 is capped at 2.
    /// </summary>
    [Theory]
    // No level crossed: no alert, nothing unlocked.
    [InlineData(0.5f, 0.8f, -1)]
    // The last level (maxLevel): the gain is capped there and the alert names it.
    [InlineData(1.95f, 2f, 2)]
    public void SkillProgressPostsAnAlertOnlyWhenALevelIsCrossed(float progress, float expected, int reachedLevel)
    {
        Play.Load(1);
        Villager aldo = Play.Villager("Aldo");
        aldo.knownSkills.First(k => k.skill.name == "Crafting").progress = progress;

        Play.Do("click Canvas/TabSelector/TabButtons/CraftTabButton", "click " + CraftButton, "wait 3");

        Assert.Equal(expected, Crafting(aldo), 3);
        List<SkillUpAlert> alerts = Alerts<SkillUpAlert>();
        // A negative reachedLevel marks the case where no alert is expected.
        Assert.Equal(reachedLevel < 0 ? 0 : 1, alerts.Count);
        if (reachedLevel >= 0)
        {
            Assert.Equal(reachedLevel, alerts[0].report.reachedLevel);
            Assert.Equal("Reached level: Expert", alerts[0].reachedLevelText.text);
        }
        // Unlocks are looked for only at a skill-up (the pickaxe wants level 1).
        Assert.Equal(reachedLevel >= 0, Village.Instance.unlocksManager.IsUnlocked(Database.Instance.craftRecipeLists[0].groups[0].recipes[1]));
        Assert.True(InteractionManager.Instance.UIInteractionPermitted);
    }

    [Fact]
    public void AShortMaterialRowJumpsToTheRecipeThatMakesIt()
    {
        Play.Load(1);
        UnlockPickaxe();
        Play.Do("click Canvas/TabSelector/TabButtons/CraftTabButton", "click " + Recipe + "2");
        Assert.Equal("Stone pickaxe", RecipeName());
        Assert.Equal("Not enough Cord.", Message());

        Play.Do("click " + Content + "/SelectedRecipe/Materials/Content/RequiredMaterialSelector(Clone)#3/RequiredMaterialFrame(Clone)");

        Assert.Equal("Cord", RecipeName());
        Assert.False(Engine.Find(Recipe + "3").GetComponent<Button>().interactable);
        // The cord needs no workshop: its requirement icon is hidden.
        Assert.False(Engine.Find(Content + "/WorkshopRequirement").activeInHierarchy);
    }

    /// <summary>
    /// Each case removes one requirement, snapshots the whole village, tries the craft and checks
    /// that only the refusal message appeared.
    /// </summary>
    [Theory]
    [InlineData("skill", "Not skilled enough.")]
    [InlineData("materials", "Not enough Cord.")]
    [InlineData("time", "Not enough time.")]
    [InlineData("storage", "The warehouses are full.")]
    [InlineData("workshop", "A workshop is needed.")]
    public void EachRefusalLeavesEverythingUnchanged(string missing, string message)
    {
        Play.Load(1);
        // The axe is the default recipe; only the skill and materials cases switch to the pickaxe.
        string recipe = Recipe + "1";
        switch (missing)
        {
            case "skill":
                // Berta has no crafting; Aldo's level lists the pickaxe.
                UnlockPickaxe();
                VillagerSelector.Instance.SetSelectedVillager(Play.Villager("Berta"));
                recipe = Recipe + "2";
                break;
            case "materials":
                UnlockPickaxe();
                recipe = Recipe + "2";
                break;
            case "time":
                // Five hours is below the 6 h the unskilled axe takes.
                Play.Villager("Aldo").actionTime = 5;
                break;
            case "storage":
                // The cord takes the last free slot.
                Play.Do("click Canvas/TabSelector/TabButtons/CraftTabButton", "click " + Recipe + "2", "click " + CraftButton, "wait 3");
                Assert.Equal(1, Play.Quantity("Cord"));
                break;
            case "workshop":
                Village.Instance.BuildingDestroyed(Village.Instance.levelMap.ListMapEntitiesWithComponent<Workshop>()[0].GetComponent<Building>());
                break;
        }
        // The storage case already opened the tab while crafting its cord.
        if (missing != "storage")
        {
            Play.Do("click Canvas/TabSelector/TabButtons/CraftTabButton");
        }
        Play.Do("click " + recipe);
        // Quantities are keyed by instance, so a new or removed stack also breaks the equality
        // below.
        Dictionary<ItemInstance, int> items = Village.Instance.GetItemInstances().ToDictionary(x => x, x => x.Quantity);
        Dictionary<Villager, int> times = Village.Instance.Villagers.ToDictionary(v => v, v => v.actionTime);
        // Aldo's skill is read even when Berta is selected, as his is the only progress a wrong
        // craft could raise.
        float progress = Crafting(Play.Villager("Aldo"));
        int alerts = Alerts<AbstractAlert>().Count;

        Play.Do("click " + CraftButton, "wait 3");

        Assert.Equal(message, Message());
        Assert.Equal(items, Village.Instance.GetItemInstances().ToDictionary(x => x, x => x.Quantity));
        Assert.Equal(times, Village.Instance.Villagers.ToDictionary(v => v, v => v.actionTime));
        Assert.Equal(progress, Crafting(Play.Villager("Aldo")));
        Assert.Equal(alerts, Alerts<AbstractAlert>().Count);
        Assert.True(InteractionManager.Instance.UIInteractionPermitted);
    }
}
