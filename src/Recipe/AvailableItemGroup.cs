/*
 * Groups the instances of one item with their summed quantity, and pairs such a group with an
 * amount to take from it.
 */
using System.Collections.Generic;
using Jalmeria.Item;

namespace Jalmeria.Recipe
{
    public class AvailableItemInfo
    {
        public Item.Item item;
        public int quantity;
        public List<ItemInstance> instances;
    }

    public class ConsumeItemInfo
    {
        public AvailableItemInfo availableItemInfo;
        public int quantityToConsume;
    }
}
