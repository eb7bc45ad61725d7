namespace Jalmeria.Map
{
    using Jalmeria.Map;
    using UnityEngine;

    /// <summary>
    /// Called from animation at the end of a critter's life. Needs a CellElement in a parent.
    /// </summary>
    public class CritterDestroyer : MonoBehaviour
    {
        // A simple script intended to be attached to a subelement of an ennemy mapentity to make it disappear at a given time. The script is given such an element to invoke DestroyCritter() on it 
        public void DestroyCritter()
        {
            Village.Village.Instance.levelMap.RemoveEntity(GetComponentInParent<CellElement>().MapEntity, true);
        }
    }
}
