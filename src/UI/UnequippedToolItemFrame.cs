/*
 * Frame for a tool lying in the village rather than equipped; it shows the tool's health.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalmeria.Item;
using Jalmeria.Village;
using Jalmeria.UI.VillagerUI;
using Jalmeria.Map;
using Jalmeria.Audio;

namespace Jalmeria.UI
{
    public class UnequippedToolItemFrame : DraggableItemFrame
    {
        public Text toolHealthText;

        protected override void SetItemInstance(ItemInstance itemInstance)
        {
            base.SetItemInstance(itemInstance);
            Utility.UpdateToolHealthText(itemInstance, toolHealthText);
        }

        /// <summary>
        /// Runs when this frame is dropped on an equipped slot. The tool leaves the map and the
        /// stock. Any tool it replaced goes onto the map at tile (0, 0) with a new frame, and this
        /// frame is destroyed.
        /// </summary>
        public override void ItemDropped(ItemInstance exchangedWithItemInstance)
        {
            base.ItemDropped(exchangedWithItemInstance);
            Village.Village.Instance.levelMap.RemoveEntity(ItemInstance.GetComponent<MapEntity>(), false);
            Village.Village.Instance.stockManager.ToolEquipped(ItemInstance as ItemOnMap);
            OnEndDrag(null);

            if (exchangedWithItemInstance != null)
            {
                Village.Village.Instance.AddItemOnMapWithFadeIn((ItemOnMap)exchangedWithItemInstance, new Vector2I(0, 0));
                VillagerSelector.Instance.AddUnequippedToolFrame(exchangedWithItemInstance);
            }
            Destroy(gameObject);
        }
    }
}
