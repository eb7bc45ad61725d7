/*
 * Component holding one villager's persisted state, marked FieldToSave: sex flag, known skills,
 * per-turn time and the health, feed and rest fractions. It also carries display sprites plus
 * hidden serialized links to the map figure and the equipped tool. Village reads and writes these
 * fields each turn to set action time and detect deaths.
 */
using ExposeProperty;
using UnityEngine;
using Jalmeria.Attribute;
using Jalmeria.Item;
using Jalmeria.Map.Physics;

namespace Jalmeria.Village
{
    public class Villager : ExposeProperty.ExposableMonobehaviour
    {
        [FieldToSave]
        public bool isMale;

        [FieldToSave]
        public KnownSkill[] knownSkills;        
        
        /// <summary>
        /// turnProducedTime is the time granted at the start of a turn; actionTime is what is left
        /// after SpendTime deductions.
        /// </summary>
        [FieldToSave]
        public int turnProducedTime;
        [FieldToSave]
        public int actionTime;

        /// <summary>
        /// Village clamps health to the range 0 to 1, and at 0 or below it treats the villager as
        /// dead.
        /// </summary>
        [FieldToSave]
        public float healthPercentage = 1;
        /// <summary>
        /// Efficeny of the villager depends on his feeding.
        /// </summary>
        [FieldToSave]
        public float feedPercentage = 1;
        /// <summary>
        /// Efficeny of the villager depends on his quality of sleep.
        /// </summary>
        [FieldToSave]
        public float restPercentage = 1;

        public Sprite mapSprite;
        public Sprite image;
        public Sprite portrait;

        [SerializeField, HideInInspector]
        private Map.VillagerOnMap villagerOnMap;

        [HideInInspector, SerializeField]
        private ItemInstance equippedTool;

        [ExposeProperty]
        public Map.VillagerOnMap VillagerOnMap
        {
            get
            {
                return villagerOnMap;
            }
            set
            {
                villagerOnMap = value;
            }
        }

        [ExposeProperty]
        public ItemInstance EquippedTool
        {
            get
            {
                return equippedTool;
            }
            set
            {
                equippedTool = value;

                // Reparents a tool under this villager while keeping its local transform values;
                // assigning null leaves the previous tool's parent unchanged.
                if (equippedTool != null)
                {
                    equippedTool.transform.SetParent(transform, false);
                }
            }
        }
    }
}
