/*
 * A tool component with a category and a time factor, which defaults to 1.
 */
using UnityEngine;

namespace Jalmeria.Item.Tool
{
    public class Tool : MonoBehaviour
    {
        public ToolCategory category;
        public float timeFactor = 1f;



    }
}
