// Stand-in for the Unity engine (UnityEngine.MaterialPropertyBlock): keeps the values set on it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class MaterialPropertyBlock
    {
        internal Dictionary<string, object> values = new Dictionary<string, object>();

        public void SetColor(string name, Color value)
        {
            values[name] = value;
        }

        public void SetFloat(string name, float value)
        {
            values[name] = value;
        }

        // Takes the values of another block (none if null), as Renderer.Get/SetPropertyBlock do.
        internal void CopyFrom(MaterialPropertyBlock other)
        {
            values = other == null ? new Dictionary<string, object>() : new Dictionary<string, object>(other.values);
        }
    }
}
