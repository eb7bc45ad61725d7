/*
 * Places a BuildingElement in a building at a relative cell, floor and one of four orientations;
 * damaged selects the damaged entity only when a damaged version exists.
 */
using Jalmeria.Map.Physics;
using UnityEngine;

namespace Jalmeria.Building
{
	[DisallowMultipleComponent]
	public class BuildingElementInstance : MonoBehaviour
	{
		public BuildingElement buildingElement;
		public Vector2I relativePosition;
		public int floor;
		public int orientation;
		public bool damaged;

		public BuildingElementInstance() : base()
		{
		}

		public BuildingElementEntity GetEntity()
		{
			return GetEntity(orientation);
		}

		public BuildingElementEntity GetEntity(int orientation)
		{
			return buildingElement.GetEntity(orientation, damaged && IsDamageable());
		}

		public void Rotate(bool clockwise)
		{
			Rotate(clockwise ? 1 : -1);
		}

		public void Rotate(int angle)
		{
			// Adding 4 keeps the result non-negative, so orientation 0 rotated by -1 becomes 3.
			orientation = (orientation + angle + 4) % 4;
		}

		public bool IsDamageable()
		{
			return buildingElement.damagedVersion != null;
		}
	}
}
