using System;
using System.Collections.Generic;
using System.IO;
using Jalmeria;
using Jalmeria.UI.Dialog;
using Jalmeria.Village;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;
using Village = Jalmeria.Village.Village;

// The engine stand-in is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class TurnTests
{
    [Fact]
    public void EndTurnButtonStartsTheNextTurnWithNewActionTimes()
    {
        Play.Load(1);
        Assert.Equal(0, Level.Instance.turn);

        // As the player does: a click on the end-turn button, then the Confirm key when the dialog
        // asks (a bed is free while two villagers are homeless), then the night.
        Play.Do("click Canvas/Calendar/EndTurnButton");
        Assert.True(DialogManager.Instance.confirmDialog.gameObject.activeInHierarchy);
        Play.Do("key " + Play.Key("Confirm"), "wait 6");

        Assert.Equal(1, Level.Instance.turn);
        Assert.Contains("Value: \"2\"", Play.Do("show Canvas/Calendar/TurnCount"));
        // Ration 2 for three villagers: 6 of the 15 food eaten.
        Assert.Equal(9, Village.Instance.GetAvailableFoodQuantity());
        // Fed in full (feed 1); Aldo sleeps in the hut (comfort 1: rest 0.8, health kept at 1),
        // Berta and Carlo are homeless (rest 0.6, health 0.9). Action time:
        // round(10 * (feed + rest) / 2 * (health + 1) / 2).
        Dictionary<string, int> expected = new Dictionary<string, int> { { "Aldo", 9 }, { "Berta", 8 }, { "Carlo", 8 } };
        Assert.Equal(expected.Count, Village.Instance.Villagers.Count);
        foreach (Villager villager in Village.Instance.Villagers)
        {
            Assert.Equal(expected[villager.name], villager.actionTime);
            Assert.Equal(villager.actionTime, villager.turnProducedTime);
        }
    }
}
