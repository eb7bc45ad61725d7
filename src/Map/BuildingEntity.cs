/*
 * Declares an empty internal class named BuildingEntity with no members.
 */
namespace Jalmeria.Map
{
    using UnityEngine;

    class BuildingEntity
    {
    }
}
