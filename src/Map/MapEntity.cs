/*
 * Represents an object placed on the map, holding its anchor cell, its footprint model, its first
 * floor and a ghost flag. SetActive switches both the GameObject and its presence in the LevelMap
 * cells, optionally fading in or out through the MapEntityRenderer. CellAltitudeChanged passes
 * altitude updates from MapCell on to each renderer under the entity. MarkedForDestroy is set by
 * LevelMap.RemoveEntity just before destruction.
 */
using UnityEngine;
using Jalmeria.Attribute;
using Jalmeria.Map.Renderer;
using Jalmeria.Map.Physics;

namespace Jalmeria.Map
{
    [DisallowMultipleComponent]
    [System.Serializable]
    public class MapEntity : ExposeProperty.ExposableMonobehaviour
    {
        private bool markedForDestroy;
        /// <summary>
        /// Position of the South most cell of the entity
        /// </summary>
        [FieldToSave]
        public Vector2I positionOnMap;
        public PhysicsModel physicsModel;
        [FieldToSave]
        public int firstFloor;

        public bool ghost;

        public void SetFirstFloor(int firstFloor)
        {
            this.firstFloor = firstFloor;
            // Floor 1 sits at y 0 and each further floor adds 66 units; floor 3 gives y 132.
            this.transform.localPosition = new Vector3(0f, (firstFloor - 1) * MapCell.FLOOR_HEIGHT, 0);
        }

        public void CellAltitudeChanged(MapCell cell)
        {
            // Includes active renderers on child objects as well as on this one.
            MapEntityRenderer[] renderers = this.GetComponentsInChildren<MapEntityRenderer>();
            foreach(MapEntityRenderer renderer in renderers)
            {
                renderer.CellAltitudeChanged(cell);
            }
        }

        public void SetActive(bool active)
        {
            this.SetActive(active, true);
        }

        public void SetActiveWithoutFade(bool active)
        {
            this.SetActive(active, false);
        }

        public void SetActive(bool active, bool fade)
        {
            // Requesting the state the object is already in does nothing.
            if (this.gameObject.activeSelf != active)
            {
                // The entity has to sit under a LevelMap for either branch to work.
                LevelMap levelMap = this.GetComponentInParent<LevelMap>();
                MapEntityRenderer renderer = this.GetComponent<MapEntityRenderer>();
                if (active)
                {
                    // The GameObject is activated before the map placement, which reads the
                    // entity's components.
                    this.gameObject.SetActive(true);
                    levelMap.AddEntityToMap(this);
                    if (fade && renderer != null)
                        renderer.FadeIn(MapEntityRenderer.DEFAULT_FADE_DURATION);
                    else if (renderer != null)
                    {
                        // Without a fade, the completion event is invoked at once, so its handlers
                        // run either way.
                        renderer.onFadeInCompleted.Invoke();
                    }

                }
                else
                {
                    // With a fade, the renderer handles the fade-out and the deactivation; without
                    // one, only the map cell elements are removed here.
                    if (fade && renderer != null)
                        renderer.FadeOutThenDeactivate(MapEntityRenderer.DEFAULT_FADE_DURATION);
                    else
                        levelMap.RemoveEntityFromMap(this);
                }
            }
        }

        public bool MarkedForDestroy
        {
            get
            {
                return this.markedForDestroy;
            }
            set
            {
                this.markedForDestroy = value;
            }
        }
    }
}
