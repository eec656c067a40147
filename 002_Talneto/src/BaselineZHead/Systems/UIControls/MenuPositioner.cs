/*
 * Restores and saves a menu's local position in the device settings, with the entry keyed by m_id,
 * and does so only when the application type is Quest. Start looks for a saved entry. If it finds
 * one, it turns off snapping on the sibling UIAuraMenuConnection and moves the transform to the
 * saved position, then marks the component as initialized. OnDisable runs only after that
 * initialization and persists the result through SerializeSettings. A menu still snapped to its
 * target loses its entry; otherwise the current local position is written. On other application
 * types Start returns before m_isInited is set, so nothing is ever written.
 */
using System.Linq;
using Talneto.BaselineZ.Platform.Unity.Services;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZHead.Systems.UIAura.Scripts;
using UnityEngine;
using Zenject;

namespace Talneto.BaselineZHead.Systems.UIControls {
    public class MenuPositioner : MonoBehaviour {
        [SerializeField] private string m_id;

        private IDeviceSettingsService m_deviceSettingsService;
        private ApplicationType m_applicationType;
        private UIAuraMenuConnection m_connection;
        
        /// <summary>
        /// Set only at the end of a Quest Start, so OnDisable never saves anything before a
        /// position has been restored.
        /// </summary>
        private bool m_isInited;

        [Inject]
        private void Construct(IDeviceSettingsService deviceSettingsService, ApplicationType applicationType) {
            m_deviceSettingsService = deviceSettingsService;
            m_applicationType = applicationType;
        }

        private void Awake() {
            m_connection = GetComponent<UIAuraMenuConnection>();
        }

        private void Start() {
            if (m_applicationType != ApplicationType.Quest) {
                return;
            }
            
            if (m_deviceSettingsService.Settings.MenuPositions.Value.Any(x => x.ID == m_id)) {
                if (m_connection != null) {
                    // Snapping is turned off before the saved position is applied, so a restored
                    // menu starts unsnapped.
                    m_connection.SnappedToTarget = false;
                }
                transform.localPosition = m_deviceSettingsService.Settings.MenuPositions.Value
                    .First(x => x.ID == m_id).LocalPosition;
            }

            m_isInited = true;
        }

        private void OnDisable() {
            if (!m_isInited) {
                return;
            }
            
            // A menu snapped to a live target keeps no saved entry, so on the next Start no
            // restore happens and snapping is left as it is.
            if (m_connection != null && m_connection.TargetTransform != null && m_connection.SnappedToTarget) {
                m_deviceSettingsService.Settings.MenuPositions.Value.RemoveAll(x => x.ID == m_id);
                m_deviceSettingsService.SerializeSettings();
                return;
            }

            // If duplicate IDs exist, First updates only the earliest match and the others stay
            // stale.
            if (m_deviceSettingsService.Settings.MenuPositions.Value.Any(x => x.ID == m_id)) {
                m_deviceSettingsService.Settings.MenuPositions.Value
                    .First(x => x.ID == m_id).LocalPosition = transform.localPosition;

            } else {
                m_deviceSettingsService.Settings.MenuPositions.Value.Add(new MenuPosition(m_id, transform.localPosition));
            }
            
            m_deviceSettingsService.SerializeSettings();
        }
    }
}
