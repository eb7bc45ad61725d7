// Host API of the engine stand-in (what Unity's EventSystem and input module do for a mouse): the host names the object
// under the pointer, and the pointer events reach its handlers as Unity's ExecuteEvents sends them.
// - Down, up, click, drop go up the parent chain from the target to the first object with an enabled handler, and
//   every enabled handler of that object gets the event (begin drag, drag and end drag go to the object that took the
//   drag, up and click to the one that took the press). Enter and exit go to the target and each of its parents, as
//   Unity does for a pointer that comes from, or goes to, no object.
// - Inactive objects and disabled behaviours get nothing. No raycast is made, but an object under a disabled
//   GraphicRaycaster, or outside any Canvas while every Physics2DRaycaster of the scene is disabled, is not reached:
//   that is how the game stops interaction.
// - A handler's exception is logged, as Unity does, and the event goes on.
// - The event data carries Input.mousePosition, the button, the drag object and, while dragging, the move from the
//   source to the target.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public static class Pointer
    {
        public static void Enter(GameObject target)
        {
            if (Reachable(target))
            {
                EnterChain(target, null, NewData(PointerEventData.InputButton.Left));
            }
        }

        public static void Exit(GameObject target)
        {
            if (target == null)
            {
                return;
            }
            PointerEventData data = NewData(PointerEventData.InputButton.Left);
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                Execute<IPointerExitHandler>(t.gameObject, h => h.OnPointerExit(data));
            }
        }

        public static void Down(GameObject target, PointerEventData.InputButton button = PointerEventData.InputButton.Left)
        {
            if (Reachable(target))
            {
                Press(target, NewData(button));
            }
        }

        // The release of a press made on the target: it goes to the object that took that press.
        public static void Up(GameObject target, PointerEventData.InputButton button = PointerEventData.InputButton.Left)
        {
            if (Reachable(target))
            {
                PointerEventData data = NewData(button);
                data.pointerDrag = Handler<IDragHandler>(target);
                Execute<IPointerUpHandler>(PressHandler(target), h => h.OnPointerUp(data));
            }
        }

        // Down, up, then click when the object that took the press is the one that takes the click.
        public static void Click(GameObject target, PointerEventData.InputButton button = PointerEventData.InputButton.Left)
        {
            if (!Reachable(target))
            {
                return;
            }
            PointerEventData data = NewData(button);
            GameObject pressed = Press(target, data);
            Execute<IPointerUpHandler>(pressed, h => h.OnPointerUp(data));
            if (pressed != null && pressed == Handler<IPointerClickHandler>(target))
            {
                Execute<IPointerClickHandler>(pressed, h => h.OnPointerClick(data));
            }
        }

        // Left button unless told: down on from, begin drag, drag, enter to, drop on to, end drag, up.
        public static void Drag(GameObject from, GameObject to, PointerEventData.InputButton button = PointerEventData.InputButton.Left)
        {
            if (!Reachable(from))
            {
                return;
            }
            PointerEventData data = NewData(button);
            GameObject pressed = Press(from, data);
            GameObject dragged = data.pointerDrag;
            if (dragged != null)
            {
                Execute<IBeginDragHandler>(dragged, h => h.OnBeginDrag(data));
                if (to != null)
                {
                    data.delta = (Vector2)to.transform.position - (Vector2)from.transform.position;
                }
                Execute<IDragHandler>(dragged, h => h.OnDrag(data));
                data.delta = Vector2.zero;
            }
            if (Reachable(to))
            {
                EnterChain(to, CommonRoot(from, to), data);
                if (dragged != null)
                {
                    GameObject dropOn = Handler<IDropHandler>(to);
                    Execute<IDropHandler>(dropOn, h => h.OnDrop(data));
                }
            }
            if (dragged != null)
            {
                Execute<IEndDragHandler>(dragged, h => h.OnEndDrag(data));
            }
            Execute<IPointerUpHandler>(pressed, h => h.OnPointerUp(data));
            data.pointerDrag = null;
        }

        private static PointerEventData NewData(PointerEventData.InputButton button)
        {
            PointerEventData data = new PointerEventData();
            data.position = Input.mousePosition;
            data.button = button;
            return data;
        }

        // The down event; returns the object that took the press (its down handler, else its click handler) and sets the
        // drag object that a drag from here would move.
        private static GameObject Press(GameObject target, PointerEventData data)
        {
            GameObject pressed = Handler<IPointerDownHandler>(target);
            Execute<IPointerDownHandler>(pressed, h => h.OnPointerDown(data));
            if (pressed == null)
            {
                pressed = Handler<IPointerClickHandler>(target);
            }
            data.pointerDrag = Handler<IDragHandler>(target);
            return pressed;
        }

        private static GameObject PressHandler(GameObject target)
        {
            GameObject pressed = Handler<IPointerDownHandler>(target);
            return pressed != null ? pressed : Handler<IPointerClickHandler>(target);
        }

        // Enter on the target and each parent up to (not including) root.
        private static void EnterChain(GameObject target, Transform root, PointerEventData data)
        {
            for (Transform t = target.transform; t != null && t != root; t = t.parent)
            {
                Execute<IPointerEnterHandler>(t.gameObject, h => h.OnPointerEnter(data));
            }
        }

        private static Transform CommonRoot(GameObject a, GameObject b)
        {
            for (Transform t = a.transform; t != null; t = t.parent)
            {
                for (Transform u = b.transform; u != null; u = u.parent)
                {
                    if (t == u)
                    {
                        return t;
                    }
                }
            }
            return null;
        }

        // The first object from the target up its parents that has an enabled handler of T.
        private static GameObject Handler<T>(GameObject target) where T : class
        {
            if (target == null)
            {
                return null;
            }
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                if (Handlers<T>(t.gameObject).Count > 0)
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        private static void Execute<T>(GameObject go, Action<T> call) where T : class
        {
            foreach (T handler in Handlers<T>(go))
            {
                // As Unity's ExecuteEvents: a handler's exception is logged and the others still get the event.
                try
                {
                    call(handler);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        private static List<T> Handlers<T>(GameObject go) where T : class
        {
            List<T> handlers = new List<T>();
            if (go == null || !go.activeInHierarchy)
            {
                return handlers;
            }
            foreach (Component c in go.GetComponents<Component>())
            {
                T handler = c as T;
                if (handler != null && !(c is Behaviour b && !b.enabled))
                {
                    handlers.Add(handler);
                }
            }
            return handlers;
        }

        // What the raycasters would let the pointer reach: an active object, not under a disabled GraphicRaycaster (the
        // nearest one up its parents), and outside a Canvas only while some Physics2DRaycaster of the scene is enabled
        // (or the scene has none).
        private static bool Reachable(GameObject target)
        {
            if (target == null || !target.activeInHierarchy)
            {
                return false;
            }
            bool underCanvas = false;
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                GraphicRaycaster raycaster = t.GetComponent<GraphicRaycaster>();
                if (raycaster != null)
                {
                    return raycaster.enabled;
                }
                underCanvas = underCanvas || t.GetComponent<Canvas>() != null;
            }
            if (underCanvas)
            {
                return true;
            }
            bool any = false;
            foreach (GameObject root in Engine.SceneRoots())
            {
                foreach (Physics2DRaycaster raycaster in root.GetComponentsInChildren<Physics2DRaycaster>(true))
                {
                    if (raycaster.enabled && raycaster.gameObject.activeInHierarchy)
                    {
                        return true;
                    }
                    any = true;
                }
            }
            return !any;
        }
    }
}
