/*
 * Groups the material requirements of one material group. For each essence it keeps a table of
 * available-item info keyed by requirement.
 */
using Jalmeria.Item.Material;
using Jalmeria.Recipe;
using System.Collections.Generic;

namespace Jalmeria.Building
{
    public class MaterialLineData
    {
        public MaterialGroup group;
        public List<MaterialRequirement> matReqs;
        public Dictionary<MaterialEssence, Dictionary<MaterialRequirement, AvailableItemInfo>> itemInfos;

        /// <summary>
        /// Returns the table for an essence, creating and storing an empty one on first request so
        /// later calls get the same instance; itemInfos must already exist.
        /// </summary>
        public Dictionary<MaterialRequirement, AvailableItemInfo> GetCategDict(MaterialEssence essence)
        {
            Dictionary<MaterialRequirement, AvailableItemInfo> categEssenceColumn;
            if (!itemInfos.TryGetValue(essence, out categEssenceColumn))
            {
                categEssenceColumn = new Dictionary<MaterialRequirement, AvailableItemInfo>();
                itemInfos.Add(essence, categEssenceColumn);
            }
            return categEssenceColumn;
        }
    }
}
