/*
 * Requires a quantity of either one specific item, when referenceItem is set, or any material of a
 * category.
 */
using Jalmeria.Item;
using Jalmeria.Item.Material;
using System;

namespace Jalmeria.Recipe
{
    [Serializable]
    public struct MaterialRequirement
    {
        public int quantity;
        public bool referenceItem;
        public Jalmeria.Item.Item item;
        public MaterialCategory category;

        public bool IsSimilarTo(MaterialRequirement matReq)
        {
            // Quantity is ignored: two requirements match when they use the same mode and name the
            // same item, or the same category.
            return referenceItem == matReq.referenceItem && (referenceItem ? (item == matReq.item) : (category == matReq.category));
        }
    }
}
