/*
 * A scene component that holds tuning values and shared materials set in the inspector, and
 * exposes them through a static Instance. The static reference is assigned in the constructor
 * rather than in Awake. Instance therefore returns the most recently constructed GameConstants,
 * and it is null before any has been constructed.
 */
using UnityEngine;
using Jalmeria.Recipe;

namespace Jalmeria
{
    public class GameConstants : MonoBehaviour
    {
        public enum GameDifficulty
        {
            Normal,
            Hard
        }

        public enum GameMode
        {
            Campaign,
            Survival
        }

        private static GameConstants instance;

        public int villagerMaxActionTimePerTurn;

        public int maxAltitudeDiffToBuild;

        public int maxAltitudeDiffToWalk;

        public Material defaultSpriteMaterial;
        public Material defaultEntityMaterial;
        public Material markedEntityMaterial;
        public Material grayedSpriteMaterial;
        public Material grayedSpriteAlphaMaterial;
        public Material ghostBuildingMaterial;
        public Material invalidBuildingMaterial;
        public Material validBuildingMaterial;
        public Material selectedUIOnMapMaterial;

        /// <summary>
        /// Each of these four arrays is indexed by time lack, so a lack beyond the last index is
        /// outside the array.
        /// </summary>
        public float[] feedTimeProductionPercentages; // timeLack => percentage
        public float[] feedHealthModificators; // timeLack => modificator
        public float[] restTimeProductionPercentages; // timeLack => percentage
        public float[] restHealthModificators; // timeLack => modificator
        public float unskilledTimeMultiplier;

        public Sprite[] restIcons;

        public string insufficientMaterialQuantityMessage;

        public int toolStrengthMultiplier;
        public SkillRequirement recycleBuildingSkillRequirement;
        public float buildingAlwaysRecycledPercentage;

        public float buildingRecycledAccordingToStructPercentage;

        public float RecycleBuildingTimeFactor;

        public float[] FishingSkillFactors;

        public int maxLevel;

        public GameConstants()
        {
            // Runs at construction, so a second instance, including one made when the component is
            // duplicated, replaces the first.
            instance = this;
        }

        public static GameConstants Instance
        {
            get
            {
                return instance;
            }
        }

    }
}
