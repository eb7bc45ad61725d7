/*
 * Storm report: a language key for the type, strength and damaged building count.
 */
namespace Jalmeria.EventReport
{
    public class StormReport : AbstractReport
    {
        public string stormTypeLangKey;
        public int strength;
        public int damagedBuildingCount;
    }
}
