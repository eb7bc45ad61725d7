/*
 * Report payload carrying icon sprites of destroyed buildings.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Jalmeria.EventReport
{
    public class DestroyedBuildingsReport : AbstractReport
    {
        public List<Sprite> destroyedBuildingIcons;
    }
}
