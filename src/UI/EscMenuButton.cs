/*
 * Menu button that rotates its wheel image to the configured angle on hover and back to zero on
 * exit. The Menu key toggles the escape menu.
 */
using DG.Tweening;
using Jalmeria.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Jalmeria.UI
{
    public class EscMenuButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public Image wheel;
        public float duration;
        public float rotation;
        public GameObject escMenu;

        public void OnPointerEnter(PointerEventData eventData)
        {
            wheel.transform.DORotate(new Vector3(0, 0, rotation), duration).SetEase(DG.Tweening.Ease.InOutSine);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            wheel.transform.DORotate(new Vector3(0, 0, 0), duration).SetEase(DG.Tweening.Ease.InOutSine);
        }

        private void Update()
        {
            if (RebindableInput.GetKeyDown("Menu"))
            {
                if (escMenu.gameObject.activeSelf)
                {
                    // When the menu is already active, the key closes it whatever the interaction
                    // state.
                    escMenu.GetComponent<FadingUI>().FadeOut();
                }
                else
                {
                    if (InteractionManager.Instance.UIInteractionPermitted && InteractionManager.Instance.EnabledInteractionBlockerCount == 0
                        )
                    {
                        // Opening runs the button's onClick listeners, the same path as a mouse
                        // click. It is skipped while UI interaction is off or a blocker is
                        // enabled.
                        GetComponent<Button>().onClick.Invoke();
                    }
                }
            }
        }
    }
}
