/*
 * An inventory item that removes and destroys itself through the nearest Inventory above it once a
 * change leaves its quantity at zero or below.
 */
using Jalmeria.Attribute;
using System.Collections.Generic;
using UnityEngine;

namespace Jalmeria.Item
{
    [System.Serializable]
    public class ItemInInventory : ItemInstance
    {
        public override void ChangeQuantity(int amount)
        {
            base.ChangeQuantity(amount);
            if (Quantity <= 0)
            {
                GetComponentInParent<Inventory>().Remove(this);
            }
        }
    }
}
