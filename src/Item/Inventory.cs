/*
 * Keeps a list of inventory items. Adding one reparents it under this object and keeps its local
 * transform. Removing one drops it from the list and destroys its GameObject.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Jalmeria.Item
{
    public class Inventory : MonoBehaviour
    {
        public List<ItemInInventory> items;

        public void Add(ItemInInventory item)
        {
            items.Add(item);
            item.transform.SetParent(transform, false);
        }

        public void Remove(ItemInInventory item)
        {
            items.Remove(item);
            Destroy(item.gameObject);
        }
    }
}
