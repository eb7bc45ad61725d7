/*
 * A material category that points to its material group.
 */
using UnityEngine;

namespace Jalmeria.Item.Material
{
    public class MaterialCategory : MonoBehaviour {
        public MaterialGroup group;
    }
}
