/*
 * Holds four sprites for a tool category: OK and KO, each in a plain and a light version.
 */
using UnityEngine;

namespace Jalmeria.Item.Tool
{
    public class ToolCategory : MonoBehaviour {
        public Sprite iconOK;
        public Sprite iconOKLight;
        public Sprite iconKO;
        public Sprite iconKOLight;
    }
}
