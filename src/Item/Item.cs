/*
 * Defines an item: its icon, its encumbrance and its group. Setting MapEntity links the two in
 * both directions: the setter also points the entity's ItemOnMap back at this item. The inequality
 * check skips that write when the entity already refers here.
 */
using ExposeProperty;
using Jalmeria.Map;
using UnityEngine;

namespace Jalmeria.Item
{
    public class Item : ExposeProperty.ExposableMonobehaviour
    {
        public Sprite icon;
        public int encumbering;
        /// <summary>
        /// Group of the item ('Axe', etc..)
        /// </summary>
        public ItemGroup group;
        [SerializeField, HideInInspector]
        private MapEntity mapEntity;

        [ExposeProperty]
        public MapEntity MapEntity
        {
            get
            {
                return mapEntity;
            }
            set
            {
                mapEntity = value;
                if (mapEntity != null && mapEntity.GetComponent<ItemOnMap>().Item != this)
                {
                    mapEntity.GetComponent<ItemOnMap>().Item = this;
                }
            }
        }

    }
}
