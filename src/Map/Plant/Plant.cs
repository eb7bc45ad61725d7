/*
 * Holds the minimum fertility a cell must have before this plant can be added.
 */
using UnityEngine;

namespace Jalmeria.Map.Plant {
    public class Plant : MonoBehaviour {

        public float requiredFertility;
    }
}
