/*
 * A material group that lists its material attributes.
 */
using UnityEngine;

namespace Jalmeria.Item.Material
{
    public class MaterialGroup : MonoBehaviour {
        public MaterialAttribute[] attributes;
    }
}
