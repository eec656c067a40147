// Stand-in for TextMeshPro's TMP_Dropdown (Unity Technologies): a list of options with the chosen index;
// a click opens the list of options as toggles, and clicking one chooses it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Dropdown : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] private string m_Text;

            public OptionData() { }

            public OptionData(string text) { m_Text = text; }

            public string text { get => m_Text; set => m_Text = value; }
        }

        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] private List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] private int m_Value;
        [SerializeField] private TMP_Text m_CaptionText;
        [NonSerialized] private GameObject m_Dropdown;

        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();

        public List<OptionData> options
        {
            get => m_Options;
            set
            {
                m_Options = value ?? new List<OptionData>();
                RefreshShownValue();
            }
        }

        /// <summary>The text that shows the chosen option.</summary>
        public TMP_Text captionText
        {
            get => m_CaptionText;
            set
            {
                m_CaptionText = value;
                RefreshShownValue();
            }
        }

        /// <summary>The chosen index, kept within the options; a change raises onValueChanged.</summary>
        public int value
        {
            get => m_Value;
            set => SetValue(value, true);
        }

        public void SetValueWithoutNotify(int input) => SetValue(input, false);

        private void SetValue(int input, bool notify)
        {
            if (input == m_Value || m_Options.Count == 0) return;
            m_Value = Mathf.Clamp(input, 0, m_Options.Count - 1);
            RefreshShownValue();
            if (notify) onValueChanged.Invoke(m_Value);
        }

        public void AddOptions(List<string> options) => AddOptions(options.Select(o => new OptionData(o)).ToList());

        public void AddOptions(List<OptionData> options)
        {
            m_Options.AddRange(options);
            RefreshShownValue();
        }

        /// <summary>Removes every option; the value goes back to 0 without an event.</summary>
        public void ClearOptions()
        {
            m_Options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }

        public void RefreshShownValue()
        {
            if (m_CaptionText == null) return;
            m_CaptionText.text = m_Options.Count > 0 ? m_Options[Mathf.Clamp(m_Value, 0, m_Options.Count - 1)].text ?? string.Empty : string.Empty;
        }

        public virtual void OnPointerClick(PointerEventData eventData) => Show();

        /// <summary>Opens the option list: a child "Dropdown List" holding a toggle "Item N: TEXT" an option.</summary>
        public void Show()
        {
            if (!IsInteractable() || m_Dropdown != null) return;
            m_Dropdown = new GameObject("Dropdown List");
            m_Dropdown.transform.SetParent(transform, false);
            for (int i = 0; i < m_Options.Count; i++)
            {
                var item = new GameObject($"Item {i}: {m_Options[i].text}").AddComponent<Toggle>();
                item.transform.SetParent(m_Dropdown.transform, false);
                item.SetIsOnWithoutNotify(i == m_Value);
                int index = i;
                item.onValueChanged.AddListener(_ =>
                {
                    value = index;
                    Hide();
                });
            }
        }

        /// <summary>Closes the option list.</summary>
        public void Hide()
        {
            if (m_Dropdown != null) Destroy(m_Dropdown);
            m_Dropdown = null;
        }
    }
}
