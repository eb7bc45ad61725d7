using Jalmeria.Attribute;
using UnityEngine;

namespace Jalmeria.Item.Tool
{
    /// <summary>
    /// remainingUses counts down from maxUses; both are saved.
    /// </summary>
    public class ToolInstance : MonoBehaviour
    {
        /// <summary>
        /// Number of use allowed
        /// </summary>
        [FieldToSave]
        public int maxUses;
        [FieldToSave]
        public int remainingUses;

    }
}
