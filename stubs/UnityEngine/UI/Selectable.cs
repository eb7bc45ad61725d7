// Stand-in for the Unity engine (UnityEngine.UI.Selectable): keeps interactable, target graphic and sprite state;
// takes pointer presses as Unity's does, so a press on its children stops here; shows no state.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public bool interactable { get; set; } = true;
        public Graphic targetGraphic { get; set; }
        public SpriteState spriteState { get; set; }

        // As Unity's IsActive() && IsInteractable().
        internal bool Usable
        {
            get { return enabled && gameObject.activeInHierarchy && interactable; }
        }

        void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
        {
        }

        void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
        {
        }
    }
}
