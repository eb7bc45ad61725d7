/*
 * Holds a map entity's recycling settings in Inspector-set fields and returns them through the
 * IRecyclable getters. The settings are the required skill and minimum level, tool uses, time, the
 * entity left afterwards, the item products with their quantities, and a sound. Only the recycled
 * flag changes at runtime, through SetRecycled and IsRecycled.
 */
using Jalmeria.Map;
using System;
using UnityEngine;

namespace Jalmeria.Recipe {

  [RequireComponent(typeof(MapEntityDescription))]
  public class Recyclable : MonoBehaviour, IRecyclable {

    public SkillRequirement skillRequirement;
    /// <summary>
    /// Defaults to one tool use when not set in the Inspector.
    /// </summary>
    public int requiredToolUses = 1;
    public int time;
    public MapEntity entityAfterRecycling;
    public RecyclingProduct[] products;
    /// <summary>
    /// Runtime state, so it is hidden from the Inspector and changed only through SetRecycled.
    /// </summary>
    [HideInInspector]
    public bool recycled;
    [FMODUnity.EventRef]
    public string recycledSound;

    public SkillRequirement GetRecycleSkillRequirement() {
      return this.skillRequirement;
    }

    public int GetRecycleTime() {
      return this.time;
    }

    public MapEntity GetEntityAfterRecycling() {
      return this.entityAfterRecycling;
    }

    public RecyclingProduct[] GetRecycleProducts() {
      return this.products;
    }

    public void SetRecycled(bool recycled) {
      this.recycled = recycled;
    }

    public bool IsRecycled() {
      return this.recycled;
    }

    public string GetRecycledSound() {
      return this.recycledSound;
    }

    public int GetRecycleRequiredToolUses() {
      return this.requiredToolUses;
    }
  }

  [Serializable]
  public class RecyclingProduct {
    public int quantity;
    public ItemOnMap itemEntity;
  }

  [Serializable]
  public class SkillRequirement {
    public Village.Skill skill;
    public int minLevel;
  }

}
