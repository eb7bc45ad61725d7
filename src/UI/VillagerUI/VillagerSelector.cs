/*
 * Drives the selected-villager header and a drop-down parchment listing every villager and every
 * unequipped tool, acting as a scene-wide singleton assigned in Awake. Clicking the header toggles
 * the parchment: opening rebuilds both lists before sliding it open, and closing waits for the
 * slide to finish before hiding the list. Choosing a villager, from a list click or by stepping
 * with SelectNext and SelectPrevious, refreshes the panel and the selected tab's content. The
 * order of the village's villager list is the order shown, and list rows reorder it through
 * ExchangeVillagersInList.
 */
using DG.Tweening;
using Jalmeria.Item;
using Jalmeria.Item.Tool;
using Jalmeria.Recipe;
using Jalmeria.UI.MovingParchment;
using Jalmeria.UI.Tab;
using Jalmeria.Village;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Jalmeria.UI.VillagerUI
{
    public class VillagerSelector : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
    {
        /// <summary>
        /// Set by the most recent Awake and null before any Awake has run.
        /// </summary>
        private static VillagerSelector instance;
        public Color hoveredColor;
        public VillagerPanel selectedVillagerPanel;
        public VillagerListItem villagerListItemPrefab;
        public GameObject villagerList;
        public GameObject villagerListContent;
        private Image background;
        public TopMovingParchment topMovingParchment;

        public UnityEngine.GameObject unequippedToolList;
        public UnequippedToolItemFrame unequippedToolFrame;
        public UnityEngine.UI.ScrollRect unequippedToolScrollRect;

        public TabSelector tabSelector;

        public static VillagerSelector Instance
        {
            get
            {
                return instance;
            }
        }

        public delegate void SelectionChange();

        public SelectionChange SelectionChangeListeners;

        private void Awake()
        {
            instance = this;
            background = GetComponent<Image>();
        }

        public void Init()
        {
            // Needs at least one villager in the village, and it needs Awake to have run so the
            // panel and tab selector are wired.
            SelectedVillager = Village.Village.Instance.Villagers[0];
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            bool parchmentOpen = topMovingParchment.IsOpen();
            if (parchmentOpen)
            {
                // Hiding is deferred to the end of the closing tween, so the list stays visible
                // while it slides away.
                topMovingParchment.SetOpen(false).OnComplete(HideVillagerList);
            }
            else
            {
                // The list is activated before it is rebuilt and before the opening slide starts.
                villagerList.SetActive(true);
                UpdateVillagersList();
                UpdateUnequippedToolList();
                topMovingParchment.SetOpen(true);
            }
        }

        private void HideVillagerList()
        {
            villagerList.SetActive(false);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            background.color = hoveredColor;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            background.color = Color.white;
        }

        /// <summary>
        /// Returns null when no panel is assigned; setting it redraws the panel and then updates
        /// the currently selected tab, if there is one.
        /// </summary>
        public Villager SelectedVillager
        {
            get
            {
                if (selectedVillagerPanel != null)
                    return selectedVillagerPanel.GetVillager();
                return null;
            }
            private set
            {
                selectedVillagerPanel.SetVillager(value);
                if (tabSelector.SelectedTabItem != null)
                    tabSelector.SelectedTabItem.content.UpdateContent();
            }
        }

        /// <summary>
        /// Unlike a header click, this hides the list at once instead of waiting for the closing
        /// slide.
        /// </summary>
        public void SetSelectedVillager(Villager villager)
        {
            SelectedVillager = villager;
            topMovingParchment.SetOpen(false);
            villagerList.SetActive(false);
        }

        public void SetRequiredTime(int requiredTime)
        {
            selectedVillagerPanel.villagerTimeBar.SetRequiredTime(requiredTime);
        }

        public void SpendTime(int time, SkillRequirement skillReq)
        {
            Village.Village.Instance.SpendTime(SelectedVillager, time, skillReq);
            UpdateSelectedVillagerComponent();
        }

        public void UpdateSelectedVillagerComponent()
        {
            // Tooltips are hidden first, then the panel is rebuilt from the same villager so
            // changed state shows.
            Utility.HideToolTips(selectedVillagerPanel.gameObject);
            selectedVillagerPanel.SetVillager(selectedVillagerPanel.GetVillager());
        }

        public void UpdateOpenParchment()
        {
            UpdateVillagersList();
            UpdateUnequippedToolList();
        }

        //refresh UI with current list
        private void UpdateVillagersList()
        {
            Utility.HideToolTips(villagerList);
            List<Villager> villagers = Village.Village.Instance.Villagers;
            Utility.RemoveAllChildren(villagerListContent);
            // The first row cannot move up and the last cannot move down; with one villager both
            // buttons are disabled.
            for (int i = 0; i < villagers.Count; i++)
            {
                VillagerListItem listItem = Instantiate(villagerListItemPrefab, villagerListContent.transform, false);
                listItem.SetVillager(villagers[i]);
                if (i == 0)
                    listItem.moveUpButton.interactable = false;
                if (i == villagers.Count - 1)
                    listItem.moveDownButton.interactable = false;
            }
        }

        private void UpdateUnequippedToolList()
        {
            Utility.RemoveAllChildren(unequippedToolList);
            // Tools come grouped by category, and every instance in every group gets its own
            // frame.
            List<AvailableItemInfo> tools = RecipeUtility.FilterItems<Tool> (Village.Village.Instance.GetItemInstances());
            foreach(AvailableItemInfo toolCategory in tools)
                foreach (ItemInstance tool in toolCategory.instances)
                    AddUnequippedToolFrame(tool);
            // Runs after all frames exist, because the content size has changed.
            Utility.ValidateScrollRectPosition(unequippedToolScrollRect);

        }

        public void AddUnequippedToolFrame(ItemInstance itemInstance)
        {
            UnequippedToolItemFrame toolFrame = Instantiate(unequippedToolFrame, unequippedToolList.transform, false);
            toolFrame.ItemInstance = itemInstance;
        }

        public void SelectNext()
        {
            Scroll(1);
        }

        public void SelectPrevious()
        {
            Scroll(-1);
        }

        private void Scroll(int amount)
        {
            List<Villager> allVillagers = Village.Village.Instance.Villagers;
            if (allVillagers.Count > 0)
            {
                int currentVillagerIndex = allVillagers.IndexOf(SelectedVillager);
                //convert modulo to positive 
                currentVillagerIndex = ((currentVillagerIndex + amount) % allVillagers.Count + allVillagers.Count) % allVillagers.Count;
                Utility.HideToolTips(selectedVillagerPanel.gameObject);
                SetSelectedVillager(allVillagers[currentVillagerIndex]);
            }
        }


        //exchange villagers for ordering
        public void ExchangeVillagersInList(VillagerListItem item1, int direction)
        {
            // Moves the villager in the data list: [A, B, C] with A moving by +1 becomes [B, C]
            // after the removal, then [B, A, C] after the insert.
            int item1Index = Village.Village.Instance.Villagers.IndexOf(item1.GetVillager());
            Village.Village.Instance.Villagers.Remove(item1.GetVillager());
            Village.Village.Instance.Villagers.Insert(item1Index + direction, item1.GetVillager());

            // Finds the neighbouring row by sibling index, which relies on the rows being in the
            // same order as the villager list. The rows then swap villagers instead of moving, so
            // each row keeps its own button states.
            VillagerListItem item2 = villagerListContent.transform.GetChild(item1.transform.GetSiblingIndex() + direction).GetComponent<VillagerListItem>();
            Villager temp = item1.GetVillager();
            item1.SetVillager(item2.GetVillager());
            item2.SetVillager(temp);
        }
    }
}
