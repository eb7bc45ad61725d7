/*
 * Settings for raising nearby fertility within a radius, with a cap and a step.
 */
using UnityEngine;

namespace Jalmeria.Map.Plant {
    public class Fertilizer : MonoBehaviour {

        public float radius;
        public float maxFertility;
        public float fertilityStep;
    }
}
