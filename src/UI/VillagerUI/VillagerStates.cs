/*
 * Pushes a villager's health, feed and rest percentages into their three indicators; calling Init
 * again refreshes all three.
 */
using Jalmeria.UI;
using Jalmeria.Village;
using UnityEngine;

namespace Jalmeria.UI.VillagerUI
{
    public class VillagerStates : MonoBehaviour
    {
        public VillagerStateIndicator healthIndicator;
        public VillagerStateIndicator feedIndicator;
        public VillagerStateIndicator restIndicator;

        public void Init(Villager villager)
        {
            healthIndicator.SetPercentage(villager.healthPercentage);
            feedIndicator.SetPercentage(villager.feedPercentage);
            restIndicator.SetPercentage(villager.restPercentage);
        }
    }
}
