// Stand-in for TextMeshPro's TMP_InputField (Unity Technologies): an editable text whose events fire as the user selects, types and submits.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable, ISelectHandler, IDeselectHandler, ISubmitHandler, IPointerClickHandler
    {
        [Serializable] public class SubmitEvent : UnityEvent<string> { }

        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        [Serializable] public class SelectionEvent : UnityEvent<string> { }

        [SerializeField] private string m_Text = string.Empty;
        [SerializeField] private TMP_Text m_TextComponent;
        private bool m_isFocused;

        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public SubmitEvent onSubmit { get; set; } = new SubmitEvent();
        public SelectionEvent onSelect { get; set; } = new SelectionEvent();
        public SelectionEvent onDeselect { get; set; } = new SelectionEvent();

        public bool shouldHideSoftKeyboard { get; set; }
        public bool shouldHideMobileInput { get; set; }

        /// <summary>True between selecting the field and ending the edit.</summary>
        public bool isFocused => m_isFocused;

        /// <summary>The text that shows the field's content; it follows the field's text.</summary>
        public TMP_Text textComponent
        {
            get => m_TextComponent;
            set
            {
                m_TextComponent = value;
                if (value != null) value.text = m_Text;
            }
        }

        /// <summary>The content; a change raises onValueChanged.</summary>
        public string text
        {
            get => m_Text;
            set
            {
                value ??= string.Empty;
                if (m_Text == value) return;
                m_Text = value;
                if (m_TextComponent != null) m_TextComponent.text = value;
                onValueChanged.Invoke(value);
            }
        }

        /// <summary>A click into the field selects it, as its pointer-down does in Unity.</summary>
        public virtual void OnPointerClick(PointerEventData eventData) => Select();

        public virtual void OnSelect(BaseEventData eventData)
        {
            m_isFocused = true;
            onSelect.Invoke(m_Text);
        }

        public virtual void OnDeselect(BaseEventData eventData)
        {
            EndEdit();
            onDeselect.Invoke(m_Text);
        }

        /// <summary>Submits the text, as Enter does: onSubmit, then the edit ends (onEndEdit).</summary>
        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) return;
            onSubmit.Invoke(m_Text);
            m_isFocused = false;
            onEndEdit.Invoke(m_Text);
        }

        private void EndEdit()
        {
            if (!m_isFocused) return;
            m_isFocused = false;
            onEndEdit.Invoke(m_Text);
        }
    }
}
