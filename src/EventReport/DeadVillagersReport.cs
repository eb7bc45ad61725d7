/*
 * Report payload listing the villagers that died.
 */
using Jalmeria.Village;
using System.Collections.Generic;

namespace Jalmeria.EventReport
{
    public class DeadVillagersReport : AbstractReport
    {
        public List<Villager> villagers;
    }
}
