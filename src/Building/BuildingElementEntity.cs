/*
 * A MapEntity that holds a reference to a BuildingElementInstance.
 */
using Jalmeria.Map;
using Jalmeria.Map.Physics;
using UnityEngine;

namespace Jalmeria.Building
{
	[DisallowMultipleComponent]
	public class BuildingElementEntity : MapEntity
	{
		public BuildingElementInstance buildingElementInstance;
	}
}
