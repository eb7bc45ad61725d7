/*
 * A component listing craft recipe groups, plus the item and quantity that a craft produces.
 */
using ExposeProperty;
using Jalmeria.Audio;
using System;
using UnityEngine;

namespace Jalmeria.Recipe
{
    [Serializable]
    [DisallowMultipleComponent]
    public class CraftRecipeList : MonoBehaviour
    {
        public CraftRecipeGroup[] groups;
    }

    [Serializable]
    public class CraftProduct
    {
        public int quantity;

        public Item.Item item;
    }
}
