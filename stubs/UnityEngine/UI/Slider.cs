// Stand-in for UnityEngine.UI.Slider (left to right): value kept within min..max, onValueChanged on change; a press or drag sets the value from the pointer's place along the slider's rect.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Slider : Selectable, IDragHandler
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        /// <summary>
        /// No minValue, maxValue or wholeNumbers properties expose these fields, unlike Unity's
        /// Slider.
        /// </summary>
        [SerializeField] float m_MinValue;
        [SerializeField] float m_MaxValue = 1f;
        [SerializeField] bool m_WholeNumbers;
        [SerializeField] float m_Value;
        [SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

        public SliderEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public virtual float value { get => m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; set => Set(value); }
        public float normalizedValue
        {
            get => Mathf.Approximately(m_MinValue, m_MaxValue) ? 0f : Mathf.InverseLerp(m_MinValue, m_MaxValue, value);
            set => this.value = Mathf.Lerp(m_MinValue, m_MaxValue, value);
        }

        protected virtual void Set(float input, bool sendCallback = true)
        {
            float v = Mathf.Clamp(input, Mathf.Min(m_MinValue, m_MaxValue), Mathf.Max(m_MinValue, m_MaxValue));
            if (m_WholeNumbers) v = Mathf.Round(v);
            if (m_Value == v) return;
            m_Value = v;
            if (sendCallback && IsLive) m_OnValueChanged.Invoke(v);
        }

        void UpdateDrag(PointerEventData eventData)
        {
            RectTransform rt = transform as RectTransform;
            if (rt == null) return;
            // The camera here is always null, so the point is mapped as on an overlay canvas;
            // Unity's Slider passes the press event camera.
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(rt, eventData.position, null, out Vector2 local)) return;
            Rect r = rt.rect;
            if (r.width <= 0) return;
            normalizedValue = Mathf.Clamp01((local.x - r.xMin) / r.width);
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
            base.OnPointerDown(eventData);
            UpdateDrag(eventData);
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
            UpdateDrag(eventData);
        }
    }
}
