// Stand-in for the Unity engine (UnityEngine.Material): keeps the float properties set on it; shades nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        internal Dictionary<string, float> floats = new Dictionary<string, float>();

        public float GetFloat(string name)
        {
            float value;
            floats.TryGetValue(name, out value);
            return value;
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }
    }
}
