using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Talneto.BaselineZPlatform.UIAssets.Scripts
{
    /// <summary>
    /// A dropdown whose options the subclass names at Awake; choosing one calls OnDropdownChanged
    /// with its index and text.
    /// </summary>
    public abstract class DropdownBase : MonoBehaviour
    {
        [SerializeField] protected TMP_Dropdown m_dropdown;

        protected abstract List<string> GetDropdownNames();

        protected abstract void OnDropdownChanged(int value, string name);

        protected virtual void Awake()
        {
            m_dropdown.ClearOptions();
            m_dropdown.AddOptions(GetDropdownNames());
            m_dropdown.onValueChanged.AddListener(OnValueChanged);
        }

        protected virtual void OnDestroy()
        {
            m_dropdown.onValueChanged.RemoveListener(OnValueChanged);
        }

        /// <summary>
        /// Shows the option with that text without calling OnDropdownChanged.
        /// </summary>
        protected void SetValueWithoutNotify(string name)
        {
            m_dropdown.SetValueWithoutNotify(m_dropdown.options.FindIndex(option => option.text == name));
        }

        private void OnValueChanged(int value)
        {
            OnDropdownChanged(value, m_dropdown.options[value].text);
        }
    }
}
