/*
 * An abstract base for item instances. It holds the Item definition, an in-use flag and a quantity
 * that is saved with the game. Quantity changes made through ChangeQuantity can be extended by
 * subclasses. The Quantity setter writes the field directly and skips that hook.
 */
using ExposeProperty;
using Jalmeria.Attribute;
using UnityEngine;

namespace Jalmeria.Item
{
    public abstract class ItemInstance : ExposeProperty.ExposableMonobehaviour
    {
        [SerializeField, HideInInspector]
        protected Item item;
        public bool currentlyInUse; 
        [SerializeField, HideInInspector, FieldToSave]
        public int quantity;

        [ExposeProperty]
        public virtual Item Item
        {
            get
            {
                return item;
            }
            set
            {
                item = value;
            }
        }

        [ExposeProperty]
        public int Quantity
        {
            get
            {
                return quantity;
            }
            set
            {
                quantity = value;
            }
        }

        public void ReduceQuantity(int amount)
        {
            // Example: with a quantity of 5, ReduceQuantity(3) calls ChangeQuantity(-3), which
            // leaves 2. A negative amount increases the quantity.
            ChangeQuantity(-amount);
        }

        public virtual void ChangeQuantity(int amount)
        {
            quantity += amount;
        }
    }
}
