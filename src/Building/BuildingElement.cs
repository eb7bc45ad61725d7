/*
 * Describes one kind of building element: its entities per orientation, process, material needs
 * and time. GetEntity takes from the damaged variant when asked, but indexes by orientation modulo
 * this element's own entity count, so the variant needs at least as many entities.
 */
using Jalmeria.Map;
using Jalmeria.Map.Physics;
using Jalmeria.Recipe;
using UnityEngine;

namespace Jalmeria.Building
{
	[DisallowMultipleComponent]
	public class BuildingElement : MonoBehaviour
	{
		public BuildingElementEntity[] entities;
		public ConstructiveProcess constructiveProcess;
		public float[] materialQuantities;
		public MaterialRequirement[] otherRequiredItems;
		public float requiredTime;
		public bool usedInSite;
		public BuildingElement damagedVersion;

		public int[] di = new int[4];

		public BuildingElementEntity GetEntity(int orientation, bool damaged)
		{
			return (damaged ? damagedVersion.entities : entities)[orientation % entities.Length];
		}
	}
}
