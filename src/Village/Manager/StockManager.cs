using System.Collections.Generic;
using Jalmeria.Building;
using Jalmeria.Map;
using UnityEngine;

namespace Jalmeria.Village.Manager
{
    /// <summary>
    /// The village's storage: the storage slots of its built warehouses. Slot k of a warehouse lies
    /// on cell k of its footprint, counted row by row as BuildTool lists a site's cells (a warehouse
    /// with more slots than cells starts again at its first cell). A slot holds one item on the map,
    /// whatever its quantity, so each product that arrives takes a slot of its own.
    /// </summary>
    public class StockManager : MonoBehaviour
    {
        /// <summary>
        /// The item held by each slot when the slot was last given one. A stack used only in part
        /// flies away and leaves a copy with the rest on its cell (Utility.MakeReqItemsFly); this
        /// lets the copy take the slot over, even once the original is destroyed.
        /// </summary>
        private Dictionary<StorageSlot, Item.Item> storedItems = new Dictionary<StorageSlot, Item.Item>();

        /// <summary>
        /// Called by the village at start, once its warehouse list is built: every slot is emptied
        /// and then given an item lying on its cell, so a loaded game keeps what lay in storage.
        /// Items lying elsewhere stay outside the storage.
        /// </summary>
        public void Init()
        {
            storedItems.Clear();
            List<StorageSlot> slots = new List<StorageSlot>();
            List<MapCell> cells = new List<MapCell>();
            ListSlots(slots, cells);
            foreach (StorageSlot slot in slots)
            {
                slot.itemOnMap = null;
            }
            List<ItemOnMap> items = ListItemsOutsideStorage();
            for (int i = 0; i < slots.Count; i++)
            {
                ItemOnMap itemOnMap = FindItemOnCell(items, cells[i], null);
                if (itemOnMap != null)
                {
                    Store(slots[i], itemOnMap);
                    items.Remove(itemOnMap);
                }
            }
        }

        public bool CanStore(Item.Item item, int quantity)
        {
            return CanStore(new Item.Item[] { item }, new int[] { quantity });
        }

        /// <summary>
        /// True when the free slots can take all the products at once: each product with a
        /// quantity above 0 becomes one item on the map and needs a slot, and a quantity of 0 is
        /// never produced. Each of the batches produces them all again.
        /// </summary>
        public bool CanStore(Item.Item[] items, int[] quantities, int batches = 1)
        {
            int requiredSlotCount = 0;
            for (int i = 0; i < items.Length; i++)
            {
                if (quantities[i] > 0)
                {
                    requiredSlotCount++;
                }
            }
            return requiredSlotCount * batches <= CountFreeSlots();
        }

        public bool IsStorageFull()
        {
            return CountFreeSlots() == 0;
        }

        /// <summary>
        /// Gives the cell where the item will lie: the cell of its slot when it already has one,
        /// else the cell of the first free slot. With reserve, that slot holds the item from now
        /// on, while it flies there, so the next item gets another slot. With no free slot, the
        /// item stays on its own cell, outside the storage.
        /// </summary>
        public MapCell GetStorageCell(ItemOnMap itemOnMap, bool reserve)
        {
            List<StorageSlot> slots = new List<StorageSlot>();
            List<MapCell> cells = new List<MapCell>();
            ListSlots(slots, cells);
            for (int i = 0; i < slots.Count; i++)
            {
                if (slots[i].itemOnMap == itemOnMap)
                {
                    return cells[i];
                }
            }
            for (int i = 0; i < slots.Count; i++)
            {
                if (IsFree(slots[i]))
                {
                    if (reserve)
                    {
                        Store(slots[i], itemOnMap);
                    }
                    return cells[i];
                }
            }
            return Village.Instance.levelMap.GetCell(itemOnMap.GetComponent<MapEntity>().positionOnMap);
        }

        /// <summary>
        /// Called by the item frame when a villager equips a tool from the storage: its slot is
        /// free again.
        /// </summary>
        public void ToolEquipped(ItemOnMap itemOnMap)
        {
            foreach (Warehouse warehouse in GetWarehouses())
            {
                foreach (StorageSlot slot in warehouse.storageSlots)
                {
                    if (slot.itemOnMap == itemOnMap)
                    {
                        slot.itemOnMap = null;
                        storedItems.Remove(slot);
                    }
                }
            }
        }

        /// <summary>
        /// Called when an item sent to the storage has landed. An item whose slot was reserved is
        /// already in it; any other takes a free slot lying on the cell where it landed, if there
        /// is one.
        /// </summary>
        public void FlyingItemMoveFinished(ItemOnMap itemOnMap)
        {
            List<StorageSlot> slots = new List<StorageSlot>();
            List<MapCell> cells = new List<MapCell>();
            ListSlots(slots, cells);
            foreach (StorageSlot slot in slots)
            {
                if (slot.itemOnMap == itemOnMap)
                {
                    return;
                }
            }
            Vector2I position = itemOnMap.GetComponent<MapEntity>().positionOnMap;
            for (int i = 0; i < slots.Count; i++)
            {
                if (cells[i].Position == position && IsFree(slots[i]))
                {
                    Store(slots[i], itemOnMap);
                    return;
                }
            }
        }

        private int CountFreeSlots()
        {
            List<StorageSlot> slots = new List<StorageSlot>();
            List<MapCell> cells = new List<MapCell>();
            ListSlots(slots, cells);
            int count = 0;
            foreach (StorageSlot slot in slots)
            {
                if (IsFree(slot))
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Lists the slots of the built warehouses with the cell of each, after handing the slot of
        /// an item that left for a use to the rest of its stack lying on the slot's cell.
        /// </summary>
        private void ListSlots(List<StorageSlot> slots, List<MapCell> cells)
        {
            foreach (Warehouse warehouse in GetWarehouses())
            {
                for (int i = 0; i < warehouse.storageSlots.Length; i++)
                {
                    slots.Add(warehouse.storageSlots[i]);
                    cells.Add(GetSlotCell(warehouse, i));
                }
            }

            List<ItemOnMap> items = null;
            for (int i = 0; i < slots.Count; i++)
            {
                Item.Item storedItem;
                if (IsFree(slots[i]) && storedItems.TryGetValue(slots[i], out storedItem))
                {
                    if (items == null)
                    {
                        items = ListItemsOutsideStorage();
                    }
                    slots[i].itemOnMap = null;
                    storedItems.Remove(slots[i]);
                    ItemOnMap rest = FindItemOnCell(items, cells[i], storedItem);
                    if (rest != null)
                    {
                        Store(slots[i], rest);
                        items.Remove(rest);
                    }
                }
            }
        }

        /// <summary>
        /// A warehouse still being built stores nothing.
        /// </summary>
        private List<Warehouse> GetWarehouses()
        {
            List<Warehouse> warehouses = new List<Warehouse>();
            foreach (Warehouse warehouse in Village.Instance.Warehouses)
            {
                if (!warehouse.GetComponent<Building.Building>().IsBeingBuilt())
                {
                    warehouses.Add(warehouse);
                }
            }
            return warehouses;
        }

        private static MapCell GetSlotCell(Warehouse warehouse, int slotIndex)
        {
            MapEntity entity = warehouse.GetComponent<MapEntity>();
            int width = entity.physicsModel.Width;
            int cellIndex = slotIndex % (width * entity.physicsModel.Height);
            return Village.Instance.levelMap.GetCell(entity.positionOnMap + new Vector2I(cellIndex % width, cellIndex / width));
        }

        /// <summary>
        /// A slot is free when it holds nothing, or an item taken for a use (it flies away to be
        /// destroyed) or being removed from the map.
        /// </summary>
        private static bool IsFree(StorageSlot slot)
        {
            return !slot.Used || slot.itemOnMap.currentlyInUse || slot.itemOnMap.GetComponent<MapEntity>().MarkedForDestroy;
        }

        private void Store(StorageSlot slot, ItemOnMap itemOnMap)
        {
            slot.itemOnMap = itemOnMap;
            storedItems[slot] = itemOnMap.Item;
        }

        /// <summary>
        /// The items on the map that no slot holds, leaving out those taken for a use or being
        /// removed.
        /// </summary>
        private List<ItemOnMap> ListItemsOutsideStorage()
        {
            List<ItemOnMap> items = new List<ItemOnMap>();
            foreach (ItemOnMap itemOnMap in Village.Instance.levelMap.ListMapEntitiesWithComponent<ItemOnMap>())
            {
                if (!itemOnMap.currentlyInUse && !itemOnMap.GetComponent<MapEntity>().MarkedForDestroy && !IsInSlot(itemOnMap))
                {
                    items.Add(itemOnMap);
                }
            }
            return items;
        }

        private bool IsInSlot(ItemOnMap itemOnMap)
        {
            foreach (Warehouse warehouse in GetWarehouses())
            {
                foreach (StorageSlot slot in warehouse.storageSlots)
                {
                    if (slot.itemOnMap == itemOnMap)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The first of the items lying on the cell, of the given item unless it is null.
        /// </summary>
        private static ItemOnMap FindItemOnCell(List<ItemOnMap> items, MapCell cell, Item.Item item)
        {
            foreach (ItemOnMap itemOnMap in items)
            {
                if (itemOnMap.GetComponent<MapEntity>().positionOnMap == cell.Position && (item == null || itemOnMap.Item == item))
                {
                    return itemOnMap;
                }
            }
            return null;
        }
    }
}
