/*
 * Wraps a toggle button so its state is either applied locally or routed through the injected
 * button service. Start gives the button a Name, registers it with the service and hooks the
 * toggle's click. A click either asks the service to send the flipped state, when SyncButton is
 * set, or applies that state at once. Applying a state raises ButtonToggled and then sets the
 * toggle, and SendButtonEvent applies a state the same way.
 */
using System;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using UnityEngine;
using Zenject;

namespace Talneto.BaselineZ.Geology.Unity.Viewer.Label
{
    public class SquareButtonARHololensHelper : MonoBehaviour
    {
        public string Name { get; set; }
        
        public event Action<bool> ButtonToggled;

        [SerializeField]
        private Platform.Unity.UIControl.Buttons.ToggleButtonHelper m_toggleButtonHelper;
        
        public bool SyncButton = false;

        [Tooltip("Choose a unique name for the button, works in combination with a Unique GameObject Name (only required for syncing between clients)")]
        public string UniqueName;
        
        [Tooltip("Choose a unique GameObject (like a parent) for the button, works in combination with a Unique Name (only required for syncing between clients)")]
        public GameObject UniqueGameObjectName;

        private IButtonService m_buttonService;
        /// <summary>
        /// Static, so the fallback numbering is shared by every instance rather than counted per
        /// parent.
        /// </summary>
        private static int Count;

        [Inject]
        private void construct(IButtonService buttonService)
        {
            m_buttonService = buttonService;
        }

        private void Awake()
        {
            
        }
    
        void Start()
        {
            if (UniqueGameObjectName != null || !string.IsNullOrEmpty(UniqueName))
            {
                // With a GameObject set, its name is followed by UniqueName, e.g. "Panel" and
                // "Cores" give "PanelCores"; otherwise UniqueName alone is used.
                Name = (UniqueGameObjectName != null) ? UniqueGameObjectName.name + UniqueName : UniqueName ?? "";
            }
            else
            {
                Debug.LogWarning($"Unique ID for {this.name} (Button) not set, please assign a parent or a unique name to UniqueGameObjectName in inspector! Using default ID...");
                // Builds the fallback ID from the parent's name and the shared counter, e.g.
                // "Cores - 0", then "Cores - 1" for the next unnamed button.
                Name = $"{transform.parent.name} - {Count}";
                Count = Count + 1;
            }

            m_buttonService.AddToButtonCollection(this);
            m_toggleButtonHelper.OnClick += OnClick;
        }

        public void RemoveFromCollection()
        {
            if (!string.IsNullOrEmpty(Name))
            {
                m_buttonService.RemoveButtonFromCollection(this);
            }
        }

        public void SendButtonEvent(bool buttonState)
        {
            OnButtonClick(buttonState);
        }

        private void OnButtonClick(bool buttonState)
        {
            ButtonToggled?.Invoke(buttonState);
            m_toggleButtonHelper.SetToggle(buttonState);
        }

        public void OnClick()
        {
            if (SyncButton)
            {
                // Returns without touching the toggle; here the toggle and ButtonToggled change
                // only through SendButtonEvent.
                m_buttonService.SendbuttonState(Name, !m_toggleButtonHelper.IsToggledOn);
                return;
            }
            OnButtonClick(!m_toggleButtonHelper.IsToggledOn);
        }
    }
}
