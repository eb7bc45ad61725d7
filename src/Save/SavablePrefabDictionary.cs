/*
 * Maps prefab id strings to prefab objects so that saved ids can be turned back into instances.
 * GetPrefab is the lookup used while loading.
 */
using UnityEngine;

namespace Jalmeria.Save {
	[DisallowMultipleComponent]
	public class SavablePrefabDictionary : MonoBehaviour {
		// Needed because it is a generic type
		[System.Serializable]
		public class DictionaryOfStringAndGameObject : SerializableDictionary<string, GameObject> { }

		public DictionaryOfStringAndGameObject prefabDictionary;

		public GameObject GetPrefab(string id) {
			return prefabDictionary[id];
		}
	}
}
