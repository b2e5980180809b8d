// Not a Unity type: pointer input at UI objects for the host and the tests, delivered as Unity's touch input module does
// once a touch is over an object: PointerDown = enter, pointer down (nearest handler up the parents), selection;
// PointerUp = pointer up, click when released on the pressed object's click handler, drop, end drag, exit;
// Click = PointerDown + PointerUp at the object's screen centre, reported as "[Click] <path>".
// Objects are targeted directly (no raycast): an inactive object gets nothing; whether a Button or Toggle acts is its
// own rule (active, interactable, CanvasGroups). Input (touches, mousePosition) is not changed.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public static class StubInput
    {
        static PointerEventData s_Press;

        /// <summary>Finds the object by its hierarchy path ("Canvas(Clone)/Layer1/UIMainPanel/Top/btVoice") among all scene roots,
        /// DontDestroyOnLoad ones included, and clicks it. False when not found or no click handler received it.</summary>
        public static bool Click(string hierarchyPath)
        {
            GameObject go = Find(hierarchyPath);
            if (go == null) { StubEngine.Report("[Click] " + hierarchyPath + ": not found"); return false; }
            return Click(go);
        }

        /// <summary>Pointer down and up at the object's screen centre; true when an active click handler received the click.</summary>
        public static bool Click(GameObject go)
        {
            if (go == null) return false;
            string path = PathOf(go);
            StubEngine.Report("[Click] " + path);
            Vector2 pos = ScreenPosition(go);
            PointerDown(go, pos);
            bool clicked = PointerUp(go, pos);
            if (!clicked) StubEngine.Report("[Click] " + path + ": no active click handler");
            return clicked;
        }

        /// <summary>Presses on the object (the touch stays down until PointerUp).</summary>
        public static void PointerDown(GameObject go, Vector2 position)
        {
            if (s_Press != null) PointerUp(s_Press.rawPointerPress ?? s_Press.pointerEnter, s_Press.position);
            EventSystem es = EventSystem.current;
            var ed = new PointerEventData(es)
            {
                pointerId = 0, position = position, pressPosition = position, button = PointerEventData.InputButton.Left,
                eligibleForClick = true, clickTime = Time.unscaledTime, clickCount = 1
            };
            ed.pointerCurrentRaycast = HitOf(go, position);
            ed.pointerPressRaycast = ed.pointerCurrentRaycast;
            s_Press = ed;
            if (go == null || !go.activeInHierarchy) return;

            if (es != null && ExecuteEvents.GetEventHandler<ISelectHandler>(go) != es.currentSelectedGameObject) es.SetSelectedGameObject(null, ed);
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                ExecuteEvents.Execute<IPointerEnterHandler>(t.gameObject, ed, (h, d) => h.OnPointerEnter((PointerEventData)d));
                ed.hovered.Add(t.gameObject);
            }
            ed.pointerEnter = go;
            GameObject pressed = ExecuteEvents.ExecuteHierarchy<IPointerDownHandler>(go, ed, (h, d) => h.OnPointerDown((PointerEventData)d))
                                 ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            ed.SetPress(pressed);
            ed.rawPointerPress = go;
            ed.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(go);
        }

        /// <summary>Releases the touch over the object; true when a click was delivered.</summary>
        public static bool PointerUp(GameObject go, Vector2 position)
        {
            PointerEventData ed = s_Press;
            if (ed == null) return false;
            s_Press = null;
            ed.delta = position - ed.position;
            ed.position = position;
            ed.pointerCurrentRaycast = HitOf(go, position);

            ExecuteEvents.Execute<IPointerUpHandler>(ed.pointerPress, ed, (h, d) => h.OnPointerUp((PointerEventData)d));
            GameObject upHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            bool clicked = false;
            if (upHandler != null && ed.pointerPress == upHandler && ed.eligibleForClick)
                clicked = ExecuteEvents.Execute<IPointerClickHandler>(ed.pointerPress, ed, (h, d) => h.OnPointerClick((PointerEventData)d));
            else if (ed.pointerDrag != null && ed.dragging)
                ExecuteEvents.ExecuteHierarchy<IDropHandler>(go, ed, (h, d) => h.OnDrop((PointerEventData)d));
            ed.eligibleForClick = false;
            ed.SetPress(null);
            ed.rawPointerPress = null;
            if (ed.pointerDrag != null && ed.dragging)
                ExecuteEvents.Execute<IEndDragHandler>(ed.pointerDrag, ed, (h, d) => h.OnEndDrag((PointerEventData)d));
            ed.dragging = false;
            ed.pointerDrag = null;
            foreach (GameObject h in ed.hovered.ToArray())
                ExecuteEvents.Execute<IPointerExitHandler>(h, ed, (x, d) => x.OnPointerExit((PointerEventData)d));
            ed.hovered.Clear();
            ed.pointerEnter = null;
            return clicked;
        }

        /// <summary>Press at from, begin drag there, drag in steps to to, release: the drag handler is the nearest
        /// IDragHandler up the parents (none: no drag events, as in Unity).</summary>
        public static void Drag(GameObject go, Vector2 from, Vector2 to, int steps = 1)
        {
            PointerDown(go, from);
            PointerEventData ed = s_Press;
            if (ed.pointerDrag != null)
            {
                ExecuteEvents.Execute<IBeginDragHandler>(ed.pointerDrag, ed, (h, d) => h.OnBeginDrag((PointerEventData)d));
                ed.dragging = true;
                if (ed.pointerPress != ed.pointerDrag)
                {
                    ExecuteEvents.Execute<IPointerUpHandler>(ed.pointerPress, ed, (h, d) => h.OnPointerUp((PointerEventData)d));
                    ed.eligibleForClick = false;
                    ed.SetPress(null);
                    ed.rawPointerPress = null;
                }
            }
            steps = Mathf.Max(1, steps);
            for (int i = 1; i <= steps; i++)
            {
                Vector2 p = Vector2.Lerp(from, to, (float)i / steps);
                ed.delta = p - ed.position;
                ed.position = p;
                if (ed.dragging) ExecuteEvents.Execute<IDragHandler>(ed.pointerDrag, ed, (h, d) => h.OnDrag((PointerEventData)d));
            }
            PointerUp(go, to);
        }

        /// <summary>The object at a hierarchy path from a scene root (active copies preferred), or null.</summary>
        public static GameObject Find(string hierarchyPath)
        {
            if (string.IsNullOrEmpty(hierarchyPath)) return null;
            string[] parts = hierarchyPath.Trim('/').Split(new[] { '/' }, 2);
            GameObject found = null;
            foreach (GameObject root in StubEngine.Roots.ToArray())
            {
                if (root == null || root.name != parts[0]) continue;
                Transform t = parts.Length == 1 ? root.transform : root.transform.Find(parts[1]);
                if (t == null) continue;
                if (t.gameObject.activeInHierarchy) return t.gameObject;
                if (found == null) found = t.gameObject;
            }
            return found;
        }

        /// <summary>"Root/Child/..." by names.</summary>
        public static string PathOf(GameObject go)
        {
            var names = new List<string>();
            for (Transform t = go.transform; t != null; t = t.parent) names.Insert(0, t.name);
            return string.Join("/", names);
        }

        /// <summary>The centre of the object's rect in screen pixels (origin without a RectTransform).</summary>
        public static Vector2 ScreenPosition(GameObject go)
        {
            if (!(go.transform is RectTransform rt)) return Vector2.zero;
            Vector3 world = rt.TransformPoint(rt.rect.center);
            Canvas canvas = go.GetComponentInParent<Canvas>(true);
            Camera cam = canvas != null && canvas.rootCanvas.renderMode == RenderMode.WorldSpace ? canvas.rootCanvas.worldCamera : null;
            return RectTransformUtility.WorldToScreenPoint(cam, world);
        }

        static RaycastResult HitOf(GameObject go, Vector2 position)
        {
            if (go == null) return default;
            Canvas canvas = go.GetComponentInParent<Canvas>(true);
            return new RaycastResult
            {
                gameObject = go, screenPosition = position, worldPosition = go.transform.position,
                module = canvas != null ? canvas.GetComponent<UI.GraphicRaycaster>() : null
            };
        }
    }
}
