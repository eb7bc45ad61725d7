/*
 * Serializable list of AttributeCalculation entries grouped under a single attribute name.
 */
using Jalmeria.Craft;
using UnityEngine;

namespace Jalmeria.Recipe
{
    [System.Serializable]
    public struct AttributeCalculations
    {
        public string attributeName;
        public AttributeCalculation[] calculations;
    }
}
