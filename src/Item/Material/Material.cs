/*
 * Pairs a material category with a material essence on an item.
 */
using UnityEngine;

namespace Jalmeria.Item.Material
{
    public class Material : MonoBehaviour {
        public MaterialCategory category;
        public MaterialEssence essence;
    }
}
