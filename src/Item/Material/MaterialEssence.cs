/*
 * A material essence with its group and per-attribute float values.
 */
using UnityEngine;

namespace Jalmeria.Item.Material
{
    public class MaterialEssence : MonoBehaviour {
        public MaterialGroup group;
        public float[] attributeValues;
    }
}
