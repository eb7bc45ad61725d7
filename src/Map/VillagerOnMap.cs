/*
 * Attaches a Villager to a map entity, keeping it in a hidden serialized field marked FieldToSave
 * and exposing it through the Villager property.
 */
using ExposeProperty;
using Jalmeria.Village;
using UnityEngine;

namespace Jalmeria.Map
{
    [RequireComponent(typeof(MapEntity))]
    public class VillagerOnMap : ExposableMonobehaviour
    {
        [HideInInspector]
        [SerializeField, Attribute.FieldToSave]
        public Villager villager;
        [ExposeProperty]
        public Villager Villager { get => villager; set => villager = value; }
    }
}
