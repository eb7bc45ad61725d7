/*
 * Data component describing how something is built: its kind, base material requirements, names
 * and images, attribute calculations, wind resistance, rubble prefabs and FMOD sound events.
 */
using FMODUnity;
using Jalmeria.Item;
using Jalmeria.Map;
using Jalmeria.Recipe;
using UnityEngine;

namespace Jalmeria.Building
{
    public class ConstructiveProcess : MonoBehaviour
    {
        public enum ConstructiveProcessType
        {
            Building, 
            Machinery,
            Equipment
        }

        public ConstructiveProcessType type;
        /// <summary>
        /// BuildingUtility matches these by index with each element's materialQuantities when it
        /// totals a building's material needs.
        /// </summary>
        public MaterialRequirement[] materialRequirements;
        public string[] names;
        public Sprite globalImage;
        public Sprite[] images;
        public AttributeCalculations[] attributeCalculations;
        public int windResistance;
        public string noImageDescriptionKey;
        /// <summary>
        /// TurnToRubble picks from these at random, placing 2x2 pieces before the 1x1 ones.
        /// </summary>
        public MapEntity[] rubbles2x2;
        public MapEntity[] rubbles1x1;

        [EventRef]
        public string buildingPlacedSound;
        [EventRef]
        public string workOnBuildingSound;
        [EventRef]
        public string buildingDestroyedSound;
        [EventRef]
        public string buildingRecycledSound;
    }
}
