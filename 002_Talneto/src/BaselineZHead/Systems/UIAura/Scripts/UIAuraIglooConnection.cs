/*
 * Adapts a menu for ReadOnly runs and does nothing for any other application type. In Start it
 * resets the scale, tells an attached menu panel to open at the controller with user scaling,
 * forces the connection into aura-parented, head-facing mode at the serialized default position,
 * and turns on the scaler.
 */
using Talneto.BaselineZ.Platform.Systems.MenuPanels;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZPlatform.Platform.Unity.UIControl;
using UnityEngine;
using Zenject;

namespace Talneto.BaselineZHead.Systems.UIAura.Scripts
{
    /// <summary>
    /// The required components let Start fetch both with GetComponent and use them without null
    /// checks.
    /// </summary>
    [RequireComponent(typeof(UIAuraMenuConnection))]
    [RequireComponent(typeof(MenuScaler))]
    public class UIAuraIglooConnection : MonoBehaviour
    {
        [SerializeField] private Vector3 m_defaultPosition;
        [SerializeField] private bool m_flipRotation;

        private UIAuraMenuConnection m_menuConnection;
        private ApplicationType m_applicationType;
        private MenuScaler m_menuScaler;
        
        [Inject]
        private void Construct(ApplicationType applicationType)
        {
            m_applicationType = applicationType;
        }
        
        /// <summary>
        /// Start runs after the sibling connection's Awake, so ForceIglooSettings re-runs that
        /// Awake with the new values.
        /// </summary>
        private void Start()
        {
            if (m_applicationType != ApplicationType.ReadOnly) return;
            transform.localScale = Vector3.one;
            
            if (TryGetComponent(out MenuPanel menuPanel))
            {
                menuPanel.OpenPanelOption = WhereToOpenPanel.OpenAtController;
                menuPanel.UseUserMenuScaling = true;
            }
            
            m_menuConnection = GetComponent<UIAuraMenuConnection>();
            m_menuConnection.ForceIglooSettings(m_defaultPosition, m_flipRotation);

            m_menuScaler = GetComponent<MenuScaler>();
            m_menuScaler.ScalingEnabled = true;
        }
    }
}
