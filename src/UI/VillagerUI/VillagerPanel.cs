/*
 * Fills one villager display from a single villager: portrait or full image, localized name, state
 * bars, skill icons, time bar and equipped tool frame. The villager is kept so other UI can read
 * it back, and calling SetVillager again with the same villager redraws everything from its
 * current data. Drops anywhere on the panel are passed to the tool frame when that frame accepts
 * drops.
 */
using Jalmeria.Localization;
using Jalmeria.Village;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Jalmeria.UI.VillagerUI
{
    public class VillagerPanel : MonoBehaviour, IDropHandler
    {
        /// <summary>
        /// Chooses villager.portrait when true and villager.image when false.
        /// </summary>
        public bool usePortrait;
        public Image portrait;
        public Text nameText;
        public VillagerStates villagerStates;
        public VillagerSkillList villagerSkillList;
        public VillagerTimeBar villagerTimeBar;
        public BasicItemFrame toolItemFrame;

        /// <summary>
        /// Null until SetVillager runs; subclasses read it directly.
        /// </summary>
        protected Villager villager;

        public void SetVillager(Villager villager)
        {
            this.villager = villager;
            portrait.sprite = usePortrait ? villager.portrait : villager.image;
            nameText.text = LocalizationManager.Instance.GetTranslation(villager.name, LocalizationManager.TranslationCateg.Villager);
            villagerStates.Init(villager);
            villagerSkillList.Init(villager);
            villagerTimeBar.SetVillager(villager);
            toolItemFrame.ItemInstance = villager.EquippedTool;
        }

        public Villager GetVillager()
        {
            return villager;
        }

        public void OnDrop(PointerEventData eventData)
        {
            // Only a droppable tool frame receives the drop; any other frame type ignores it.
            if (toolItemFrame is EquippedToolDroppable)
                (toolItemFrame as EquippedToolDroppable).OnDrop(eventData);
        }
    }
}
