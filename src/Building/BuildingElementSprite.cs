/*
 * Lets an element's sprite gain an Animator with a given controller, or destroy the Animator found
 * on it.
 */
using Jalmeria.Map;
using UnityEngine;

namespace Jalmeria.Building
{
	public class BuildingElementSprite : MonoBehaviour
	{
		public BuildingElementInstance buildingElementInstance;

		public void AddAnimator(RuntimeAnimatorController controller)
		{
			Animator animator = gameObject.AddComponent<Animator>();
			animator.runtimeAnimatorController = controller;
		}

		public void RemoveAnimator()
		{
			Destroy(GetComponent<Animator>());
		}
	}
}
