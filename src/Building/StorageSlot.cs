/*
 * Serializable slot that may hold an item on the map. When itemOnMap is null, Item is null and
 * Used is false.
 */
using Jalmeria.Item;
using Jalmeria.Map;
using System;

namespace Jalmeria.Building
{
    [Serializable]
    public class StorageSlot
    {
        public ItemOnMap itemOnMap;

        public Item.Item Item
        {
            get
            {
                return itemOnMap == null ? null : itemOnMap.Item;
            }
        }

        public bool Used
        {
            get
            {
                return itemOnMap != null;
            }
        }
    }
}
