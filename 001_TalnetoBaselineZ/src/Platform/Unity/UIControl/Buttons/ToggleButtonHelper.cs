using System;
using UnityEngine;
using UnityEngine.UI;

namespace Talneto.BaselineZ.Platform.Unity.UIControl.Buttons
{
    /// <summary>
    /// A button with an on/off look. A click only reports itself; the owner of the state sets the
    /// look with SetToggle.
    /// </summary>
    public class ToggleButtonHelper : MonoBehaviour
    {
        [SerializeField] private Button m_button;
        [SerializeField] private GameObject m_toggledOnVisual;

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

        public void SetToggle(bool isToggledOn)
        {
            IsToggledOn = isToggledOn;
            m_toggledOnVisual.SetActive(isToggledOn);
        }
    }
}
