/*
 * Building component tied to an item group. WorkshopPrefab fetches the Workshop found on the
 * prefab recorded by this object's required Building component.
 */
using Jalmeria.Item;
using UnityEngine;

namespace Jalmeria.Building
{
    [RequireComponent(typeof(Building))]
    [DisallowMultipleComponent]
    public class Workshop : MonoBehaviour 
    {
        public ItemGroup itemGroup;

        public Workshop WorkshopPrefab
        {
            get
            {
                return GetComponent<Building>().prefab.GetComponent<Workshop>();
            }
        }
    }
}
