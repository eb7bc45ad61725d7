/*
 * Report payload carrying the list of newcomer villagers.
 */
using Jalmeria.Building;
using Jalmeria.Village;
using System.Collections.Generic;

namespace Jalmeria.EventReport
{
    public class NewcomersReport : AbstractReport
    {
        public List<Villager> villagers;

    }
}
