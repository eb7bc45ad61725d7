/*
 * Links a scene object in a map cell to its MapEntity through a serialized field with a plain
 * property.
 */
namespace Jalmeria.Map
{
    using UnityEngine;

    [DisallowMultipleComponent]
    public class CellElement : MonoBehaviour
    {
        [SerializeField]
        private MapEntity mapEntity;

        public MapEntity MapEntity
        {
            get
            {
                return mapEntity;
            }

            set
            {
                mapEntity = value;
            }
        }
    }
}
