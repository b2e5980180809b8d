// Stand-in for UnityEngine.UI.InputField: text with onValueChanged on change; selecting focuses it, deselecting ends the edit (onEndEdit); there is no keyboard, so code or tests set text.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable, IPointerClickHandler
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }

        [SerializeField] string m_Text = "";
        /// <summary>
        /// No public onValueChanged or onEndEdit property exposes these events, unlike Unity's
        /// InputField.
        /// </summary>
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] Text m_TextComponent;
        [SerializeField] Graphic m_Placeholder;
        [NonSerialized] bool m_Focused;

        public int characterLimit { get; set; }

        /// <summary>Cut to characterLimit (when above 0); null is "".</summary>
        public string text { get => m_Text; set => SetText(value, true); }

        void SetText(string value, bool sendCallback)
        {
            value = value ?? "";
            if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
            if (m_Text == value) return;
            m_Text = value;
            UpdateLabel();
            if (sendCallback && IsLive) m_OnValueChanged.Invoke(m_Text);
        }

        void UpdateLabel()
        {
            if (m_TextComponent != null) m_TextComponent.text = m_Text;
            if (m_Placeholder != null) m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
        }

        /// <summary>
        /// Unity's ActivateInputField also requires a text component with a font; this one checks
        /// only active and interactable.
        /// </summary>
        public void ActivateInputField() { if (IsActive() && IsInteractable()) m_Focused = true; }
        public void DeactivateInputField()
        {
            if (!m_Focused) return;
            m_Focused = false;
            m_OnEndEdit.Invoke(m_Text);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left) ActivateInputField();
        }
        public override void OnSelect(BaseEventData eventData) { base.OnSelect(eventData); ActivateInputField(); }
        public override void OnDeselect(BaseEventData eventData) { DeactivateInputField(); base.OnDeselect(eventData); }
        protected override void OnDisable() { DeactivateInputField(); base.OnDisable(); }
    }
}
