/*
 * A farming building that adds fish zone types and float probabilities.
 */
using Jalmeria.Recipe;
using UnityEngine;

namespace Jalmeria.Building
{
    public class FishingBuilding : FarmingBuilding
    {
        public FishZoneType[] fishZoneTypes;
        public float[] probabilities;
    }
}
