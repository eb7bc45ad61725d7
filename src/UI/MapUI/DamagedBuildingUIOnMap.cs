/*
 * Map overlay that shows a building's structure as a row of stars: one per point of maximum
 * structure, lit up to the current value, over a background sized to fit the row.
 */
using Jalmeria.Building;
using UnityEngine;

namespace Jalmeria.UI.MapUI
{
    public class DamagedBuildingUIOnMap : UIOnMap
    {
        public GameObject container;
        public SpriteRenderer barBg;
        public SpriteRenderer[] stars;
        public Sprite onStarSprite;
        public Sprite offStarSprite;
        
        private Building.Building building;

        public void SetBuilding(Building.Building building)
        {
            this.building = building;
            UpdateStars();
        }

        public void UpdateStars()
        {
            SetStarsValues(building.maxStructure, building.CurrentStructure);
            // Width and centring grow with the star count. For example, maxStructure 4 gives a
            // width of 80 and, with integer division, an x offset of -73.
            barBg.size = new Vector2(20 + 15 * building.maxStructure, barBg.size.y);
            container.transform.localPosition = new Vector2(-(87 + 15 * building.maxStructure) / 2, 0);
        }

        public void SetStarsValues(int totalStarCount, int onStarCount)
        {
            for (int i = 0; i < stars.Length; i++)
            {
                // Stars past the array's end are never shown, even when the total is larger.
                stars[i].gameObject.SetActive(i < totalStarCount);
                stars[i].sprite = i < onStarCount ? onStarSprite : offStarSprite;
            }
        }
    }
}
