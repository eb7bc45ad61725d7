/*
 * Slides a bottom panel between a fixed closed height and a height that fills the screen by
 * tweening its size, and hides the tab buttons while it is open. Heights are recomputed whenever
 * the ScreenManager reports a new screen size, and an open panel is closed then. After a normal
 * close finishes, the tab selection is cleared; callers can skip this by passing
 * dontChangeSelectedTabItem.
 */
using DG.Tweening;
using FMODUnity;
using Jalmeria.UI.Tab;
using UnityEngine;
using UnityEngine.UI;

namespace Jalmeria.UI.MovingParchment
{
    public class BottomMovingParchment : MonoBehaviour
    {
        public int closedHeight;
        public int deltaY;
        public float openCloseDuration;
        public GameObject tabs;
        public GameObject tabButtons;
        public TabSelector tabSelector;
        [EventRef]
        public string openSound;
        [EventRef]
        public string closeSound;
        public ScreenManager screenManager;

        private bool open;
        /// <summary>
        /// Zero until the first screen size event, so opening before then tweens toward zero
        /// height.
        /// </summary>
        private int fullheight;

        private void Awake()
        {
            open = false;
            RectTransform rect = (RectTransform)transform;
            rect.sizeDelta = new Vector2(rect.sizeDelta.x, closedHeight);

            // screenManager must be assigned before Awake runs.
            screenManager.screenSizeChangeListeners += OnScreenSizeChanged;
        }

        private void OnScreenSizeChanged(int width, int height)
        {            
            if (GetComponentInParent<CanvasScaler>().uiScaleMode == CanvasScaler.ScaleMode.ScaleWithScreenSize)
            {
                // When scaling with screen size, the height is measured against a 1920-wide
                // reference: a 1280x720 screen gives 1920/1280*720 = 1080.
                fullheight = Mathf.RoundToInt((1920f / width) * height);
            }
            else
            {
                fullheight = height;
            }
            RectTransform rect = (RectTransform)tabs.transform;
            // The tab area is deltaY shorter than the full height.
            rect.sizeDelta = new Vector2(rect.sizeDelta.x, fullheight - deltaY);

            if (IsOpen())
            {
                // The open tween targeted the old height, so the panel is closed rather than
                // resized.
                SetOpen(false);
            }
        }

        public bool IsOpen()
        {
            return open;
        }

        public void SetOpen(bool open)
        {
            SetOpen(open, false);
        }

        public void SetOpen(bool open, bool dontChangeSelectedTabItem)
        {
            if (open != this.open)
            {
                this.open = open;

                RectTransform rect = (RectTransform)transform;
                Tweener tweener = rect.DOSizeDelta(new Vector2(rect.sizeDelta.x, open ? fullheight : closedHeight), openCloseDuration).SetEase(Ease.OutSine);
                if (!dontChangeSelectedTabItem) {
                    // Without this callback the current tab stays selected after a close.
                    tweener.OnComplete(open ? new TweenCallback(OpenParchmentComplete) : CloseParchmentComplete);
                }

                if (open)
                {
                    tabButtons.SetActive(false);
                }
                else
                {
                    tabButtons.SetActive(true);
                }

                RuntimeManager.PlayOneShot(open ? openSound : closeSound);
            }
        }

        private void OpenParchmentComplete()
        {
        }

        private void CloseParchmentComplete()
        {
            // A panel reopened before this close tween ended keeps its new tab.
            if (!open)
            {
                // Clearing the tab selection is the step that dontChangeSelectedTabItem skips.
                tabSelector.SelectedTabItem = null;
            }
        }
    }
}
