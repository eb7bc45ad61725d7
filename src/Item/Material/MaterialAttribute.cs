/*
 * An empty component that material groups list as their attributes.
 */
using UnityEngine;

namespace Jalmeria.Item.Material
{
    public class MaterialAttribute : MonoBehaviour {
    }
}
