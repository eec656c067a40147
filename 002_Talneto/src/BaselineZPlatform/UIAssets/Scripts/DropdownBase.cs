using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Talneto.BaselineZPlatform.UIAssets.Scripts
{
    /// <summary>
    /// A dropdown of names that a subclass gives; it remembers the chosen name and tells the
    /// subclass when the user picks another.
    /// </summary>
    public abstract class DropdownBase : MonoBehaviour
    {
        [SerializeField] protected TMP_Dropdown m_dropdown;

        protected string m_selectedStringValue;

        protected virtual void Awake()
        {
            m_dropdown.ClearOptions();
            m_dropdown.AddOptions(GetDropdownNames());
            UpdateSelectedValue();
            m_dropdown.onValueChanged.AddListener(OnValueChanged);
        }

        protected virtual void OnDestroy()
        {
            m_dropdown.onValueChanged.RemoveListener(OnValueChanged);
        }

        protected abstract List<string> GetDropdownNames();

        protected abstract void OnDropdownChanged(int value, string name);

        /// <summary>
        /// Adds the name; unless onlyRed (only to be read), it is also chosen.
        /// </summary>
        protected void AddDropdownItem(string name, bool onlyRed = false)
        {
            m_dropdown.AddOptions(new List<string> { name });
            if (!onlyRed)
            {
                m_dropdown.value = m_dropdown.options.Count - 1;
            }
            UpdateSelectedValue();
        }

        protected void RemoveDropdownItem(string name)
        {
            int index = m_dropdown.options.FindIndex(option => option.text == name);
            if (index < 0)
            {
                return;
            }
            m_dropdown.options.RemoveAt(index);
            m_dropdown.SetValueWithoutNotify(index < m_dropdown.value ? m_dropdown.value - 1 : Mathf.Min(m_dropdown.value, m_dropdown.options.Count - 1));
            m_dropdown.RefreshShownValue();
            UpdateSelectedValue();
        }

        /// <summary>
        /// Shows the option with that text without calling OnDropdownChanged.
        /// </summary>
        protected void SetValueWithoutNotify(string name)
        {
            m_dropdown.SetValueWithoutNotify(m_dropdown.options.FindIndex(option => option.text == name));
            UpdateSelectedValue();
        }

        private void OnValueChanged(int value)
        {
            UpdateSelectedValue();
            OnDropdownChanged(value, m_selectedStringValue);
        }

        private void UpdateSelectedValue()
        {
            m_selectedStringValue = m_dropdown.value < m_dropdown.options.Count ? m_dropdown.options[m_dropdown.value].text : null;
        }
    }
}
