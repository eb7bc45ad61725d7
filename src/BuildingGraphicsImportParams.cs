/*
 * Inspector data for graphics import: a physics model, dx and dy, z indices, a chosen sprite index
 * and an animation folder.
 */
using Jalmeria.Map.Physics;
using UnityEngine;

namespace Jalmeria
{
    public class BuildingGraphicsImportParams : MonoBehaviour
    {
        public PhysicsModel physicsModel;
        public int dx;
        public int dy;
        public float[] zIndices;
        public int chosenSpriteIndex;
        public string animationFolder;
    }
}
