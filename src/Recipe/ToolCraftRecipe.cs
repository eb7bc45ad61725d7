/*
 * Extends CraftRecipe with a list of attribute calculations for tools.
 */
using UnityEngine;

namespace Jalmeria.Recipe {
  public class ToolCraftRecipe : CraftRecipe {
    public AttributeCalculations[] attributeCalculations;
  }
}
