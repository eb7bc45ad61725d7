/*
 * Holds scene-wide UI references and runs a shared flicker effect for highlighted images. Each
 * flickering image gets the same brightFlickerMaterial, so one looping tween on that material's
 * "_Val" property animates them all at once. The images are tracked in a list so they can go back
 * to defaultSpriteMaterial when they stop. It also sets the default cursor on Awake and toggles
 * the FPS counter with the rebindable "DebugInfo" key.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Jalmeria.UI.Tab.Content;
using Jalmeria.UI.Tab;
using System.Collections.Generic;

namespace Jalmeria.UI
{
    public class UIManager : MonoBehaviour
    {
        private static UIManager instance;
        public static UIManager Instance { get { return instance; } }

        public Texture2D defaultCursor;
        public HouseTabContent houseTabContent;
        public CraftTabContent craftTabContent;
        public BuildTabContent buildTabContent;
        public TabSelector tabSelector;
        public TabItem craftTabItem;
        public UnityEngine.Material defaultSpriteMaterial;
        public UnityEngine.Material brightFlickerMaterial;
        public UnityEngine.Material alertFlickerMaterial;
        private Tweener brightFlickerTween;
        public float flickerMaxValue;
        public FPSCount fpsCount;
        public InteractionBlocker defaultInteractionBlocker;

        private List<Image> flickeringImages;

        public UIManager()
        {
            instance = this;
            flickeringImages = new List<Image>();
        }

        public void SetDefaultCursor()
        {
            // Vector2.zero puts the cursor hotspot at the texture's top-left corner.
            Cursor.SetCursor(defaultCursor, Vector2.zero, CursorMode.Auto);
        }

        private void Awake()
        {
            SetDefaultCursor();
        }

        public void StartImageFlickering(Image image, float duration)
        {
            image.material = brightFlickerMaterial;
            flickeringImages.Add(image);

            StartBrightFlicker(duration);
        }

        private void StartBrightFlicker(float duration)
        {
            // If tween is not instantiated or not playing
            if (brightFlickerTween == null || !brightFlickerTween.IsPlaying())
            {
                BrightFlickerValue = 1;
                brightFlickerTween = DOTween.To(() => BrightFlickerValue, x => BrightFlickerValue = x, flickerMaxValue, duration)
                    .SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutCubic);
            }
        }

        public void StopBrightFlicker()
        {
            if (brightFlickerTween != null)
            {
                brightFlickerTween.Kill();

                // Killing the shared tween stops the effect for every image, so all of them are
                // reset and removed from the list, not only one.
                foreach (Image image in flickeringImages)
                {
                    image.material = defaultSpriteMaterial;
                }

                flickeringImages.Clear();
            }
        }

        public void StopImageFlickering(Image image)
        {
            image.material = defaultSpriteMaterial;
            flickeringImages.Remove(image);
            // The shared tween is killed only when the last flickering image is removed.
            if (flickeringImages.Count == 0)
                StopBrightFlicker();
        }

        private float BrightFlickerValue
        {
            get
            {
                // Reads and writes the shared material, so the value is the same for every image
                // that uses it.
                return brightFlickerMaterial.GetFloat("_Val");
            }

            set
            {
                brightFlickerMaterial.SetFloat("_Val", value);
            }
        }

        private void Update()
        {
            if (RebindableInput.GetKeyDown("DebugInfo"))
                fpsCount.gameObject.SetActive(!fpsCount.gameObject.activeSelf);
        }
    }
}
