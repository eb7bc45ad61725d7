using Jalmeria.Item.Tool;
using UnityEngine;

namespace Jalmeria.Village
{
    /// <summary>
    /// Skill definition; requireTool names the tool category this skill needs.
    /// </summary>
    public class Skill : MonoBehaviour
    {
        public Sprite icon;
        public ToolCategory requireTool;
    }
}
