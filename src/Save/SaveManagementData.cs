/*
 * Holds a list of prefab directory strings and an integer count hidden from the Inspector.
 */
using UnityEngine;

namespace Jalmeria.Save {

	[DisallowMultipleComponent]
	public class SaveManagementData : MonoBehaviour {

		public string[] savablePrefabDirectories;
		[HideInInspector]
		public int idCount;

	}
}
