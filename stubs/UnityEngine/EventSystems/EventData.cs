// Stand-in for UnityEngine.EventSystems' BaseEventData, PointerEventData and RaycastResult.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        readonly EventSystem m_EventSystem;
        public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }
        /// <summary>
        /// Unity's Use(), which sets used, is absent, so used stays false here.
        /// </summary>
        public bool used { get; private set; }
        public void Reset() { used = false; }
    }

    public class PointerEventData : BaseEventData
    {
        /// <summary>
        /// Only Left exists here; Unity also has Right and Middle.
        /// </summary>
        public enum InputButton { Left = 0 }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public int pointerId { get; set; } = -1;
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public InputButton button { get; set; }
        public float clickTime { get; set; }
        public int clickCount { get; set; }
        public bool eligibleForClick { get; set; }
        public bool dragging { get; set; }
        public GameObject pointerEnter { get; set; }
        /// <summary>
        /// Setting this directly leaves lastPress unchanged, unlike Unity's setter; only SetPress
        /// records the previous press.
        /// </summary>
        public GameObject pointerPress { get; set; }
        public GameObject rawPointerPress { get; set; }
        public GameObject lastPress { get; private set; }
        public GameObject pointerDrag { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
        public RaycastResult pointerPressRaycast { get; set; }
        public List<GameObject> hovered { get; } = new List<GameObject>();
        public Camera pressEventCamera => pointerPressRaycast.module?.eventCamera;

        internal void SetPress(GameObject go) { if (pointerPress != go) lastPress = pointerPress; pointerPress = go; }

        public override string ToString() => "<b>Position</b>: " + position + "\n<b>delta</b>: " + delta + "\n<b>pointerEnter</b>: " + pointerEnter + "\n<b>pointerPress</b>: " + pointerPress;
    }

    public struct RaycastResult
    {
        GameObject m_GameObject;
        public GameObject gameObject { get => m_GameObject; set => m_GameObject = value; }
        public BaseRaycaster module;
        public float distance;
        public float index;
        public int depth;
        public int sortingOrder;
        public Vector3 worldPosition;
        public Vector3 worldNormal;
        public Vector2 screenPosition;
        public bool isValid => module != null && gameObject != null;
        public override string ToString() => isValid ? "Name: " + gameObject + "\nmodule: " + module + "\ndistance: " + distance + "\ndepth: " + depth : "";
    }
}
