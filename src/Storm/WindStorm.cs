/*
 * Runs a map-wide wind storm as a chain of callbacks. Execute ramps the wind manager's strength
 * from 0 to windSpeedMultiplier over three seconds. FullStrengthReached then picks random fallable
 * entities, damages buildings whose resistance is below windDamage, and queues the ones it
 * destroys. DestroySequence knocks the queued entries down one by one, and a six-second ramp back
 * to 0 leads to EndStorm, which disables wind and calls the caller's callback. Icons are appended
 * to the caller's lists at full strength, before the destruction plays.
 */
using DG.Tweening;
using FMODUnity;
using Jalmeria.Building;
using Jalmeria.Map;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Jalmeria.Storm
{
    public class WindStorm : AbstractStorm
    {
        public int windDamage;
        [EventRef]
        public string windSound;
        public int direction = 1; // 1 or -1

        /// <summary>
        /// End value of the opening wind tween, and the speed passed to falls and building
        /// destruction.
        /// </summary>
        public float windSpeedMultiplier = 1;

        private const int PAUSE_BETWEEN_DESTRUCTIONS = 1;
        private const float OPENING_TRANSITION_DURATION = 3f;
        private const float CLOSING_TRANSITION_DURATION = 6f;
        /// <summary>
        /// Mixed queue of Fallable and Building components, walked in order by nextDestroyIndex.
        /// </summary>
        private List<MonoBehaviour> entitiesToDestroy;
        private int nextDestroyIndex;
        private TweenCallback callback;
        private List<Sprite> damagedBuildingIcons;
        private List<Sprite> destroyedBuildingIcons;

        public override void Execute(TweenCallback callback, List<Sprite> damagedBuildingIcons, List<Sprite> destroyedBuildingIcons)
        {
            this.callback = callback;
            this.damagedBuildingIcons = damagedBuildingIcons;
            this.destroyedBuildingIcons = destroyedBuildingIcons;
            Village.Village.Instance.windManager.SetWindSound(windSound);
            var windManager = Village.Village.Instance.windManager;
            windManager.SetEnabledOnMap(true);
            windManager.direction = direction;
            windManager.Strength = 0;
            TweenWindStrength(1 * windSpeedMultiplier, OPENING_TRANSITION_DURATION, FullStrengthReached);
        }

        /// <summary>
        /// Tweens windManager.Strength with an in-out sine ease and calls callback when the tween
        /// completes.
        /// </summary>
        private void TweenWindStrength(float endValue, float duration, TweenCallback callback)
        {
            var windManager = Village.Village.Instance.windManager;
            DOTween.To(() => windManager.Strength, x => windManager.Strength = x, endValue, duration).SetEase(Ease.InOutSine).OnComplete(callback);
        }

        private void FullStrengthReached()
        {
            var fallables = Utility.ArrayToList(Village.Village.Instance.levelMap.ListMapEntitiesWithComponent<Fallable>(false));
            var fallablesToFallCount = GetEntitiesToFallCount(fallables.Count);
            entitiesToDestroy = new List<MonoBehaviour>();
            // Picks without replacement, so no fallable is chosen twice.
            for (; fallablesToFallCount > 0; fallablesToFallCount--)
            {
                int i = Random.Range(0, fallables.Count);
                entitiesToDestroy.Add(fallables[i]);
                fallables.RemoveAt(i);
            }

            var buildings = Utility.ArrayToList(Village.Village.Instance.levelMap.ListMapEntitiesWithComponent<Building.Building>(false));
            foreach (var building in buildings)
            {
                if (building.buildingProcess.windResistance != -1)
                {
                    // Uses the same rule as the tornado: windDamage minus resistance, clamped at
                    // zero, with -1 resistance meaning unaffected.
                    int damage = Mathf.Max(0, windDamage - building.buildingProcess.windResistance);
                    if (damage > 0)
                    {
                        building.CurrentStructure = Mathf.Max(0, building.CurrentStructure - damage);
                        damagedBuildingIcons.Add(building.icon);
                        if (building.CurrentStructure == 0)
                        {
                            // The random index runs over 0..Count because the int Random.Range
                            // excludes its max, so destroyed buildings are mixed among the falling
                            // entities.
                            entitiesToDestroy.Insert(UnityEngine.Random.Range(0, entitiesToDestroy.Count + 1), building);
                            destroyedBuildingIcons.Add(building.icon);
                        }
                    }
                }
            }

            nextDestroyIndex = 0;
            // With nothing to destroy, the storm goes straight to the closing ramp.
            if (entitiesToDestroy.Count > 0)
            {
                DestroySequence();
            }
            else
            {
                TweenWindStrength(0, CLOSING_TRANSITION_DURATION, EndStorm);
            }
        }

        /// <summary>
        /// Handles one queued entry per call; any entry without a Fallable is treated as a
        /// building.
        /// </summary>
        private void DestroySequence()
        {
            var fallable = entitiesToDestroy[nextDestroyIndex].GetComponent<Fallable>();
            if (fallable != null)
            {
                Utility.Fall(fallable, direction, windSpeedMultiplier);
            }
            else
            {
                DestroyBuilding(entitiesToDestroy[nextDestroyIndex].GetComponent<Building.Building>());
            }
            ++nextDestroyIndex;
            if (nextDestroyIndex < entitiesToDestroy.Count)
            {
                // Invoke finds the method by name. Both bounds are ints and the max is exclusive,
                // so the delay is always 1 second.
                Invoke("DestroySequence", Random.Range(PAUSE_BETWEEN_DESTRUCTIONS, PAUSE_BETWEEN_DESTRUCTIONS + 1));
            }
            else
            {
                TweenWindStrength(0, CLOSING_TRANSITION_DURATION, EndStorm);
            }
        }

        private void EndStorm()
        {
            Village.Village.Instance.windManager.SetEnabledOnMap(false);
            callback();
        }

        private void DestroyBuilding(Building.Building building)
        {
            building.DestroyBuilding(windSpeedMultiplier);
        }

        /// <summary>
        /// Takes one in ten fallables, capped at 10: 9 gives 0, 57 gives 5 and 250 gives 10.
        /// </summary>
        private int GetEntitiesToFallCount(int fallableEntitiesCount)
        {
            return Mathf.Min(fallableEntitiesCount / 10, 10);
        }

        public override string GetStormTypeLangKey()
        {
            return Localization.LocalizationManager.Instance.GetKey("Wind", Localization.LocalizationManager.TranslationCateg.StormType);
        }

        public override int GetStrength()
        {
            return windDamage;
        }
    }
}
