/*
 * Map overlay for a dwelling: an icon followed by one slot per villager entry, rebuilt from
 * scratch on each SetDwelling or UpdateSlots call. Each slot writes its villager back into the
 * dwelling's array, so slots and array entries stay linked by index.
 */
using Jalmeria.Building;
using UnityEngine;

namespace Jalmeria.UI.MapUI
{
    public class DwellingUIOnMap : UIOnMap
    {
        public SpriteRenderer icon;
        public DwellingVillagerSlot dwellingVillagerSlotPrefab;
        public float spaceBetweenItems;

        private Dwelling dwelling;

        public void SetDwelling(Dwelling dwelling)
        {
            this.dwelling = dwelling;
            ClearSlots();

            // The row starts half its width left of centre. For example, spacing 10 with 3 entries
            // puts the icon at -15 and the slots at -5, 5 and 15.
            float x = -spaceBetweenItems / 2 * dwelling.villagers.Length;
            icon.transform.localPosition = new Vector3(x, 0);
            for (int i = 0; i < dwelling.villagers.Length; i++)
            {
                x += spaceBetweenItems;
                DwellingVillagerSlot slot = Instantiate(dwellingVillagerSlotPrefab, transform, false);
                slot.slotIndex = i;
                slot.SetVillager(dwelling.villagers[i]);
                slot.transform.localPosition = new Vector3(x, 0);
            }
        }

        private void ClearSlots()
        {
            DwellingVillagerSlot[] slots = GetComponentsInChildren<DwellingVillagerSlot>();
            foreach (DwellingVillagerSlot s in slots)
            {
                Destroy(s.gameObject);
            }
        }

        public Dwelling GetDwelling()
        {
            return dwelling;
        }

        public void UpdateSlots()
        {
            SetDwelling(dwelling);
        }
    }
}
