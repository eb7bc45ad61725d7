using System.Linq;
using Jalmeria;
using Jalmeria.Building;
using Jalmeria.Map;
using Jalmeria.UI.Dialog;
using Jalmeria.UI.VillagerUI;
using Jalmeria.Village;
using Xunit;
using Village = Jalmeria.Village.Village;

/// <summary>
/// The end of a turn (issue 6): the confirmations, the food shared by the ration, deaths and the
/// game over. The whole turn from the button is in TurnTests.
/// </summary>
public class EndTurnTests
{
    private const string EndTurnButton = "Canvas/Calendar/EndTurnButton";

    private static Villager Named(string name)
    {
        return Village.Instance.GetComponentsInChildren<Villager>(true).First(v => v.name == name);
    }

    private static ItemOnMap Stack(string itemName)
    {
        return Village.Instance.levelMap.GetEntitiesParent().GetComponentsInChildren<ItemOnMap>().First(i => i.Item.name == itemName);
    }

    [Fact]
    public void RationFromTheSliderSharesTheFoodAndEmptiedStacksLeaveTheMap()
    {
        Play.Load(1);
        Play.NoStorms();
        ItemOnMap berries = Stack("Berries");
        ItemOnMap fish = Stack("Fish");
        berries.Quantity = 2;

        // Below 1 the slider is pushed back to 1: one unit each, 3 of the 7 eaten, berries first.
        string shown = Play.Do("set Canvas/FoodRationing/Slider 0", "show Canvas/FoodRationing");
        Assert.Contains("Quantity: \"1\"", shown);
        Assert.Equal(1, Village.Instance.foodRationing);
        Play.EndTurn();
        Assert.Equal(1, Level.Instance.turn);
        Assert.True(berries == null);
        Assert.Equal(4, fish.Quantity);
        Assert.All(Village.Instance.Villagers, v => Assert.Equal(0.7f, v.feedPercentage));

        // Ration 2 with 4 units for 3: one each and the one left over to the first villager.
        Play.Do("set Canvas/FoodRationing/Slider 2");
        Play.EndTurn();
        Assert.Equal(2, Level.Instance.turn);
        Assert.True(fish == null);
        Assert.Equal(0, Village.Instance.GetAvailableFoodQuantity());
        Assert.Equal(new[] { 1f, 0.7f, 0.7f }, Village.Instance.Villagers.Select(v => v.feedPercentage));
    }

    [Fact]
    public void EachConfirmationIsAskedAndCancellingKeepsTheTurn()
    {
        Play.Load(1);
        ConfirmDialog dialog = DialogManager.Instance.confirmDialog;

        // Homeless villagers and a free bed: asked; the Cancel key keeps the turn.
        Play.Do("click " + EndTurnButton);
        Assert.True(dialog.gameObject.activeInHierarchy);
        Assert.Equal("HomelessAndFreeDwellingMessage", dialog.messageText.Key);
        Play.Do("key " + Play.Key("Cancel"), "wait 6");
        Assert.False(dialog.gameObject.activeInHierarchy);
        Assert.Equal(0, Level.Instance.turn);
        Assert.True(InteractionManager.Instance.UIInteractionPermitted);

        // Nobody homeless (Berta beside Aldo, Carlo in the second hut), time left: asked; the No
        // button keeps the turn.
        Village.Instance.GetDwelling(Named("Aldo")).villagers[0] = Named("Berta");
        Village.Instance.Dwellings[1].villagers[0] = Named("Carlo");
        Play.Do("click " + EndTurnButton);
        Assert.True(dialog.gameObject.activeInHierarchy);
        Assert.Equal("UsableTimeWarningMessage", dialog.messageText.Key);
        Play.Do("click Canvas/Dialogs/ConfirmDialog/NoButton", "wait 6");
        Assert.False(dialog.gameObject.activeInHierarchy);
        Assert.Equal(0, Level.Instance.turn);

        // Nothing to ask: the button ends the turn at once.
        foreach (Villager villager in Village.Instance.Villagers)
            villager.actionTime = 0;
        Play.Do("click " + EndTurnButton);
        Assert.False(dialog.gameObject.activeInHierarchy);
        Play.Do("wait 6");
        Assert.Equal(1, Level.Instance.turn);
    }

    [Fact]
    public void TheVillagerListOpenAtNightReopensThatMorningOnly()
    {
        Play.Load(1);
        Play.Do("click Canvas/TopBar/VillagerSelector");
        Play.EndTurn();
        Assert.True(Village.Instance.topMovingParchment.IsOpen());
        // Closed by the player, it stays closed after the next night.
        Play.Do("click Canvas/TopBar/VillagerSelector");
        Play.EndTurn();
        Assert.False(Village.Instance.topMovingParchment.IsOpen());
    }

    [Fact]
    public void StarvedAndFrozenVillagersDieLeaveTheirBedAndAreReported()
    {
        Play.Load(1);
        Villager aldo = Named("Aldo"), berta = Named("Berta"), carlo = Named("Carlo");
        Dwelling hut = Village.Instance.GetDwelling(aldo);
        // On ration 1 (feed -0.1) Aldo starves; Berta lives through the meal and dies of the cold
        // (homeless, rest -0.1).
        aldo.healthPercentage = 0.05f;
        berta.healthPercentage = 0.15f;
        Play.Do("set Canvas/FoodRationing/Slider 1");
        Play.EndTurn();

        Assert.Equal(1, Level.Instance.turn);
        Assert.Equal(new[] { carlo }, Village.Instance.Villagers);
        Assert.Equal(new[] { aldo, berta }, Village.Instance.DeadVillagers);
        Assert.Null(Village.Instance.GetDwelling(aldo));
        // The four beds of the two huts are free.
        Assert.Equal(4, Village.Instance.FreeDwellingSlotCount);
        // Dead of hunger before the rest: not rested (still his start value, not the hut's 0.8).
        Assert.Equal(1f, aldo.restPercentage);
        Assert.Same(carlo, VillagerSelector.Instance.SelectedVillager);
        Assert.False(Village.Instance.gameOverPanel.gameObject.activeInHierarchy);

        string alerts = Play.Do("show Canvas/Alerts");
        string dead = alerts.Substring(alerts.IndexOf("DeadVillagersAlert(Clone)"));
        Assert.Contains("Quantity: \"2\"", dead);
        Assert.Contains("Name: \"Aldo\"", dead);
        Assert.Contains("Name: \"Berta\"", dead);
        Assert.DoesNotContain("Carlo", dead);
    }

    [Fact]
    public void WithNoVillagerLeftTheGameOverShowsTheTurn()
    {
        Play.Load(1);
        foreach (Villager villager in Village.Instance.Villagers)
            villager.healthPercentage = 0.05f;
        Play.Do("set Canvas/FoodRationing/Slider 1");
        Play.EndTurn();

        Assert.Empty(Village.Instance.Villagers);
        Assert.Equal(3, Village.Instance.DeadVillagers.Length);
        string shown = Play.Do("show Canvas/GameOver");
        Assert.Contains("lasted 1 turns", shown);
        Assert.False(Jalmeria.UI.TurnComponent.Instance.gameObject.activeSelf);

        // The end-turn key has nothing left to end.
        Play.Do("key " + Play.Key("EndTurn"), "wait 6");
        Assert.Equal(1, Level.Instance.turn);
        Assert.False(DialogManager.Instance.errorDialog.gameObject.activeInHierarchy);
    }
}
