/*
 * Decides once, at injection, whether the running application type is in the inspector list, then
 * uses that flag in Awake to show or hide the button and to gate the subclass's setup and
 * teardown. Injection must run before Awake; otherwise the flag stays false and the button is
 * hidden.
 */
using System.Linq;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZPlatform.Platform.Unity.MainMenu;
using UnityEngine;
using Zenject;

namespace Talneto.BaselineZHead.Systems.UIControls.Panels.HandMenu.New.Scripts
{
    /// <summary>
    /// A menu button shown only in the listed application types; only there does the subclass
    /// wake and get destroyed.
    /// </summary>
    public abstract class ShowOnApplicationType : MonoBehaviour
    {
        [SerializeField]
        protected MainMenuButton m_mainMenuButton;

        [SerializeField]
        private ApplicationType[] m_applicationTypes;

        private bool m_isShown;

        protected abstract void SafeAwake();

        protected abstract void SafeOnDestroy();

        [Inject]
        private void Construct(ApplicationType applicationType)
        {
            // An empty array hides the button in every application type.
            m_isShown = m_applicationTypes.Contains(applicationType);
        }

        private void Awake()
        {
            m_mainMenuButton.ToggleButton(m_isShown);
            if (m_isShown)
            {
                SafeAwake();
            }
        }

        private void OnDestroy()
        {
            // Teardown runs only where SafeAwake ran, so the two stay paired.
            if (m_isShown)
            {
                SafeOnDestroy();
            }
        }
    }
}
