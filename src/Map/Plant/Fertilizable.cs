/*
 * Holds saved fertility and prefab variants with and without dirt that PlantUtil swaps in.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Jalmeria.Map.Plant {
    public class Fertilizable : MonoBehaviour {

        [Attribute.FieldToSave]
        public float fertility;
        public Fertilizable withDirtPrefab;
        public Fertilizable withoutDirtPrefab;
    }
}
