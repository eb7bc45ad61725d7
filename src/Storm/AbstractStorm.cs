/*
 * Base for storm types. Each runs its effect through Execute, which takes a tween callback and
 * lists for damaged and destroyed building icons, and supplies a language key and a strength.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Jalmeria.Storm {
  public abstract class AbstractStorm : MonoBehaviour {
    public abstract void Execute(TweenCallback callback, List<Sprite> damagedBuildingIcons, List<Sprite> destroyedBuildingIcons);
    public abstract string GetStormTypeLangKey();
    public abstract int GetStrength();
  }
}
