/*
 * Attaches a localisation key to a map entity; the key is empty by default.
 */
using UnityEngine;

namespace Jalmeria.Map
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof(MapEntity))]
	public class MapEntityDescription : MonoBehaviour
	{
		public string langKey = string.Empty;
	}
}
