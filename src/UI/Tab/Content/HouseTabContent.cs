/*
 * Fills the house tab with a list of homeless villagers and places one marker on the map for each
 * dwelling in the village. Every refresh rebuilds the list from scratch. It then shows either the
 * list panel or an empty-state panel, and recreates the dwelling markers under the shared map UI
 * manager.
 */
using Jalmeria.Map;
using Jalmeria.UI.MapUI;
using Jalmeria.UI.VillagerUI;
using Jalmeria.Village;
using UnityEngine;
using UnityEngine.UI;

namespace Jalmeria.UI.Tab.Content
{
    public class HouseTabContent : TabContent
    {
        public GameObject homelessVillagersList;
        public HomelessVillagerListItem homelessVillagerListItemPrefab;
        public DwellingUIOnMap dwellingUIOnMapPrefab;
        public GameObject homelessVillagersPanel;
        public GameObject noHomelessVillagersPanel;

        void Awake()
        {
           
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            UpdateContent();
        }

        public override void UpdateContent()
        {
            UpdateHomelessVillagersList();
            // One marker per dwelling is added under the shared map UI manager, once the markers
            // of an earlier update (a villager selected while the tab is open) are cleared;
            // OnDisable clears them all through that manager.
            UIOnMapManager.Instance.Clear();
            foreach (Building.Dwelling dwelling in Village.Village.Instance.Dwellings)
            {
                CreateDwellingUIOnMap(dwelling);
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            UIOnMapManager.Instance.Clear();
        }

 

        public void UpdateHomelessVillagersList()
        {
            Utility.RemoveAllChildren(homelessVillagersList);

            // Starts true and is cleared by the first villager the loop visits, so an empty
            // HomelessVillagers collection leaves the empty-state panel shown and the list panel
            // hidden.
            bool noHomeless = true;

            foreach (Village.Villager villager in Village.Village.Instance.HomelessVillagers)
            {
                HomelessVillagerListItem item = Instantiate(homelessVillagerListItemPrefab, homelessVillagersList.transform, false);
                item.SetVillager(villager);
                
                noHomeless = false;
            }

            // Exactly one of the two panels ends up active.
            homelessVillagersPanel.SetActive(!noHomeless);
            noHomelessVillagersPanel.SetActive(noHomeless);
        }


        
        /// <summary>
        /// Needs a MapEntity on the dwelling, because its map cell is looked up from that
        /// component's position.
        /// </summary>
        private void CreateDwellingUIOnMap(Building.Dwelling dwelling)
        {
            MapEntity mapEntity = dwelling.GetComponent<MapEntity>();
            DwellingUIOnMap dwellingUI = Instantiate(dwellingUIOnMapPrefab, UIOnMapManager.Instance.transform, false);
            // The marker is parented with worldPositionStays false, so its local position under
            // the map UI manager is the dwelling's cell converted to a transform position.
            dwellingUI.transform.localPosition =
                MapUtility.CellPositionToTransformPosition(
                    Village.Village.Instance.levelMap.GetCell(mapEntity.positionOnMap));
            dwellingUI.SetDwelling(dwelling);
        }
    }
}
