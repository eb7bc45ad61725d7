/*
 * Marks a game object with the string id of its prefab; the empty string means unset.
 */
using UnityEngine;

namespace Jalmeria.Save {
  [DisallowMultipleComponent]
  public class PrefabIdentifier : MonoBehaviour {
    public const string UNSET_ID = "";
    public string id = UNSET_ID;
  }
}
