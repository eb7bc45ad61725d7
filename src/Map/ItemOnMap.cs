/*
 * Ties an item instance to the MapEntity on the same GameObject. Setting Item points the item back
 * at this entity, and a quantity that drops to zero or below can remove the entity from its parent
 * LevelMap, which also destroys it.
 */
using ExposeProperty;
using UnityEngine;
using Jalmeria.Item;

namespace Jalmeria.Map
{
    [RequireComponent(typeof(MapEntity))]
    public class ItemOnMap : ItemInstance
    {
        /// <summary>
        /// Static, so it applies to every ItemOnMap at once; set it to false to keep empty items on
        /// the map.
        /// </summary>
        public static bool RemoveEntityOnQuantityZero = true;

        public override void ChangeQuantity(int amount)
        {
            base.ChangeQuantity(amount);
            // Checked after the base change so that Quantity already reflects amount. The entity
            // must sit under a LevelMap for the removal call to work.
            if (Quantity <= 0 && RemoveEntityOnQuantityZero)
                this.GetComponentInParent<LevelMap>().RemoveEntity(this.GetComponent<MapEntity>(), true);
        }

        [ExposeProperty]
        public override Item.Item Item
        {
            get
            {
                return item;
            }
            set
            {
                this.item = value;
                // The back-reference is written only when it differs, so setting the same item
                // again makes no change.
                if (this.item != null && this.item.MapEntity != this.GetComponent<MapEntity>())
                    this.item.MapEntity = this.GetComponent<MapEntity>();
            }
        }
    }
}
