/*
 * Report payload carrying a list of new buildings.
 */
using Jalmeria.Building;
using System.Collections.Generic;

namespace Jalmeria.EventReport
{
    public class NewBuildingsReport : AbstractReport
    {
        public List<Building.Building> newBuildings;
    }
}
