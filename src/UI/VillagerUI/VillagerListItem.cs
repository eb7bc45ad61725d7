using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Jalmeria.UI.VillagerUI
{
    /// <summary>
    /// Row in the villager list; clicking it selects that villager and the arrow buttons reorder
    /// the list.
    /// </summary>
    public class VillagerListItem : VillagerPanel, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
    {
        private static readonly Color defaultColor = Color.white;
        public Color hoveredColor;
        public Button moveUpButton; // from List
        public Button moveDownButton; // from List
        private Image background;

        private void Awake()
        {
            background = GetComponent<Image>();
        }

        private void OnEnable()
        {
            // Restores the highlight on re-enable so the row for the selected villager stays
            // highlighted when the list is shown again.
            background.color = GetDefaultColor();
        }

        private void Start()
        {
            // A new row runs OnEnable inside Instantiate, before SetVillager, so its highlight is
            // set again once it has its villager.
            background.color = GetDefaultColor();
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            VillagerSelector.Instance.SetSelectedVillager(villager);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            background.color = hoveredColor;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            // Leaving the row keeps the selected villager highlighted instead of always resetting
            // to white.
            background.color = GetDefaultColor();
        }

        private Color GetDefaultColor()
        {
            return VillagerSelector.Instance.SelectedVillager == villager ? hoveredColor : defaultColor;
        }

        /// <summary>
        /// direction is +1 or -1; VillagerSelector disables the button that would move past either
        /// end.
        /// </summary>
        public void MoveInList(int direction)
        {
            VillagerSelector.Instance.ExchangeVillagersInList(this,direction);
        }
    }
}
