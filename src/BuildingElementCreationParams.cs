/*
 * Inspector data: an int array named di and a list of entity folders.
 */
using UnityEngine;

namespace Jalmeria
{
    public class BuildingElementCreationParams : MonoBehaviour
    {
        public int[] di;
        public string[] entityFolders;
    }
}
