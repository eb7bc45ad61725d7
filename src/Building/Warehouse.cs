/*
 * Building component holding an array of storage slots, at most one per object.
 */
using UnityEngine;

namespace Jalmeria.Building
{
    [RequireComponent(typeof(Building))]
    [DisallowMultipleComponent]
    public class Warehouse : MonoBehaviour
    {
        public StorageSlot[] storageSlots;
    }
}
