/*
 * Has no members; only its presence on a game object carries meaning.
 */
using UnityEngine;

namespace Jalmeria.Storm {
  public class DestroyedByTornado : MonoBehaviour {
  }
}
