using System;
using Talneto.BaselineZ.Systems.Tooltip;
using UnityEngine;
using UnityEngine.UI;

namespace Talneto.BaselineZ.Platform.Unity.UIControl.Buttons
{
    /// <summary>
    /// A button with an on/off look. A click only reports itself; the owner of the state sets the
    /// look with SetToggle, and the tooltip's text with it.
    /// </summary>
    public class ToggleButtonHelper : MonoBehaviour
    {
        [SerializeField] private Button m_button;
        [SerializeField] private GameObject m_toggledOnVisual;
        [SerializeField] private TooltipOnObject m_tooltip;

        private string m_tooltipOn;
        private string m_tooltipOff;

        public event Action OnClick;

        public bool IsToggledOn { get; private set; }

        public bool Interactable
        {
            get => m_button.interactable;
            set => m_button.interactable = value;
        }

        private void Awake()
        {
            m_button.onClick.AddListener(() => OnClick?.Invoke());
        }

        public void SetToggle(bool isOn)
        {
            IsToggledOn = isOn;
            m_toggledOnVisual.SetActive(isOn);
            ShowTooltip();
        }

        /// <summary>
        /// The tooltip's text while the button is on and while it is off.
        /// </summary>
        public void SetTooltipText(string on, string off)
        {
            m_tooltipOn = on;
            m_tooltipOff = off;
            ShowTooltip();
        }

        private void ShowTooltip()
        {
            if (m_tooltip != null && m_tooltipOn != null)
            {
                m_tooltip.Text = IsToggledOn ? m_tooltipOn : m_tooltipOff;
            }
        }
    }
}
