// Stand-in for UnityEngine.UI.ScrollRect: a drag moves content along the enabled axes (no elasticity or inertia); normalized positions are computed from the content's and the view's rects.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

        /// <summary>
        /// No public onValueChanged property exposes this event, unlike Unity's ScrollRect.
        /// </summary>
        [SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal = true;
        public bool vertical = true;

        RectTransform viewRect => viewport != null ? viewport : transform as RectTransform;

        public Vector2 normalizedPosition
        {
            get => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);
            set { SetNormalized(value.x, 0); SetNormalized(value.y, 1); }
        }
        public float horizontalNormalizedPosition { get => GetNormalized(0); set => SetNormalized(value, 0); }
        public float verticalNormalizedPosition { get => GetNormalized(1); set => SetNormalized(value, 1); }

        // content and view min/max along an axis, in the view's local space
        bool Bounds(int axis, out float viewMin, out float viewSize, out float contentMin, out float contentSize)
        {
            viewMin = viewSize = contentMin = contentSize = 0f;
            RectTransform view = viewRect;
            if (content == null || view == null) return false;
            Rect vr = view.rect;
            viewMin = vr.min[axis]; viewSize = vr.size[axis];
            var corners = new Vector3[4];
            content.GetWorldCorners(corners);
            float a = view.InverseTransformPoint(corners[0])[axis], b = view.InverseTransformPoint(corners[2])[axis];
            contentMin = Mathf.Min(a, b); contentSize = Mathf.Abs(b - a);
            return true;
        }

        float GetNormalized(int axis)
        {
            if (!Bounds(axis, out float viewMin, out float viewSize, out float contentMin, out float contentSize)) return 0f;
            float hidden = contentSize - viewSize;
            if (hidden <= 0f) return viewMin > contentMin ? 1f : 0f;
            return (viewMin - contentMin) / hidden;
        }

        void SetNormalized(float value, int axis)
        {
            if (!Bounds(axis, out float viewMin, out float viewSize, out float contentMin, out float contentSize)) return;
            float hidden = contentSize - viewSize;
            float offset = viewMin - value * hidden - contentMin;
            if (Mathf.Abs(offset) < 0.01f) return;
            Vector2 ap = content.anchoredPosition;
            ap[axis] += offset;
            content.anchoredPosition = ap;
            // The event fires here at once, while Unity's ScrollRect raises it from LateUpdate
            // after it sees the content move.
            if (IsLive) m_OnValueChanged.Invoke(normalizedPosition);
        }

        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnEndDrag(PointerEventData eventData) { }
        /// <summary>
        /// Each call adds that step's delta with no clamping to the content. Unity's ScrollRect
        /// moves content from its position at drag start and then applies its movement type.
        /// </summary>
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || content == null) return;
            RectTransform view = viewRect;
            Vector2 d = eventData.delta;
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(view, eventData.position, eventData.pressEventCamera, out Vector2 now)
                && RectTransformUtility.ScreenPointToLocalPointInRectangle(view, eventData.position - eventData.delta, eventData.pressEventCamera, out Vector2 before))
                d = now - before;
            Vector2 ap = content.anchoredPosition;
            if (horizontal) ap.x += d.x;
            if (vertical) ap.y += d.y;
            if (ap == content.anchoredPosition) return;
            content.anchoredPosition = ap;
            m_OnValueChanged.Invoke(normalizedPosition);
        }
    }
}
