/*
 * Slides a top panel down into view and back up by tweening its anchored Y position, leaving
 * deltaY of it visible when closed. Opening makes mapTool the village map's active tool. Closing
 * hands the map to the selected tab's tool, or to the default tool when no tab is selected, and
 * hides tooltips. Screen size events resize the panel to the full screen height, then close it if
 * open or snap it to the new closed position.
 */
using DG.Tweening;
using FMODUnity;
using Jalmeria.UI.Tab;
using Jalmeria.Village.Manager;
using Jalmeria.Village;
using UnityEngine;
using UnityEngine.UI;
using Jalmeria.UI.VillagerUI;

namespace Jalmeria.UI.MovingParchment
{
    public class TopMovingParchment : MonoBehaviour
    {
        public int deltaY;
        public float openCloseDuration;
        public TopMovingParchmentTool mapTool;
        public TabSelector tabSelector;
        [EventRef]
        public string openSound;
        [EventRef]
        public string closeSound;
        public ScreenManager screenManager;

        private bool open;
        private int fullHeight;

        private void Awake()
        {
            open = false;

            screenManager.screenSizeChangeListeners += OnScreenSizeChanged;
        }

        private void OnScreenSizeChanged(int width, int height)
        {
            if (GetComponentInParent<CanvasScaler>().uiScaleMode == CanvasScaler.ScaleMode.ScaleWithScreenSize)
            {
                // Uses the Screen dimensions: a 1280x720 screen gives 1920/1280*720 = 1080 units.
                fullHeight = Mathf.RoundToInt((1920f / Screen.width) * Screen.height);
            }
            else
            {
                fullHeight = Screen.height;
            }
            RectTransform rect = (RectTransform)transform;

            rect.sizeDelta = new Vector2(rect.sizeDelta.x, fullHeight);

            if (open)
            {
                SetOpen(false);
            }
            else
            {
                // A closed panel snaps to its new closed position without a tween.
                rect.anchoredPosition = new Vector2(0f, GetCloseStateY());
            }
        }

        private float GetCloseStateY()
        {
            // The closed Y is the panel height minus the visible strip: 1080 high with deltaY 60
            // gives 1020.
            return ((RectTransform)transform).sizeDelta.y - deltaY;
        }

        public bool IsOpen()
        {
            return open;
        }

        /// <summary>
        /// Returns the running tween so callers can chain on it, or null when the state is
        /// unchanged, which callers must check.
        /// </summary>
        public Tweener SetOpen(bool open)
        {
            if (open != this.open)
            {
                this.open = open;

                if (open)
                {
                    Village.Village.Instance.mapInteractionManager.SetSelectedTool(mapTool);
                }
                else
                {
                    if (tabSelector.SelectedTabItem == null)
                    {
                        Village.Village.Instance.mapInteractionManager.SelectDefaultTool();
                    }
                    else
                    {
                        // Closing gives the map to the tool of whichever tab is still selected.
                        Village.Village.Instance.mapInteractionManager.SetSelectedTool(tabSelector.SelectedTabItem.mapInteractionTool);
                    }

                    Utility.HideToolTips(gameObject);
                    JalmeriaScrollView.SetMouseExitScrollView();
                }

                // The selected villager's tool frame takes raycasts only while this panel is open.
                Utility.SetRaycastTargets(VillagerSelector.Instance.selectedVillagerPanel.toolItemFrame.gameObject, open);

                RuntimeManager.PlayOneShot(open ? openSound : closeSound);
                return ((RectTransform)transform).DOAnchorPosY(open ? 0f : GetCloseStateY(), openCloseDuration).SetEase(Ease.OutSine);
            }

            return null;
        }

        /// <summary>
        /// Same as SetOpen but discards the tween.
        /// </summary>
        public void SetOpenNoRet(bool open)
        {
            SetOpen(open);
        }
    }
}
