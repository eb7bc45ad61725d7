/*
 * Building component holding the housed villagers, tagged FieldToSave, and a comfort value.
 */
using Jalmeria.Attribute;
using Jalmeria.Village;
using UnityEngine;

namespace Jalmeria.Building
{
    [RequireComponent(typeof(Building))]
    public class Dwelling : MonoBehaviour
    {
        [FieldToSave]
        public Villager[] villagers;
        public int comfort;
    }
}
