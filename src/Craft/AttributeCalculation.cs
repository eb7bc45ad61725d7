/*
 * Serializable pair of an integer amount and a flag for adding the material attribute.
 */
using UnityEngine;

namespace Jalmeria.Craft
{
    [System.Serializable]
    public struct AttributeCalculation
    {
        public int amount;
        public bool addMaterialAttribute;
    }
}
