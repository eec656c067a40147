/*
 * Save button that is shown only while the project open/close service reports CanSaveProject. That
 * flag is read again in Awake, on every loading-state change and on project close. If a
 * HandMenuButton sits on the same object, visibility goes through its animated ToggleButton;
 * otherwise the GameObject itself is switched on or off. A click saves only when a project is
 * selected.
 */
using Talneto.BaselineZ.Platform.Unity.Services;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Talneto.BaselineZHead.Systems.UIControls.Panels.HandMenu.New.Scripts
{
    public class HandMenuSaveButton : MonoBehaviour, IProjectCloseHandler, IProjectHandler
    {
        #region Editor variables

        #pragma warning disable 649, 169

        [Header("UI References")]
        [SerializeField] private Button m_button;
        
        #pragma warning restore 649
        #endregion

        #region Properties

        private IProjectService m_projectService;
        private Talneto.BaselineZPlatform.Platform.Unity.Services.Interfaces.IProjectOpenAndCloseService m_projectOpenAndCloseService;
        private IProjectLoadAndCloseEventsService m_projectLoadAndCloseEventsService;
        private IProjectLoadingService m_projectLoadingService;
        private HandMenuButton m_handMenubutton;
        public int ProjectLoadCallbackIndex => 0;
        /// <summary>
        /// Close callback index 1000, against 0 for the load index and for the other hand menu
        /// handlers' close indexes.
        /// </summary>
        public int ProjectCloseCallbackIndex => 1000;

        #endregion

        #region Construct

        [Inject]
        private void Construct(IProjectService projectService, Talneto.BaselineZPlatform.Platform.Unity.Services.Interfaces.IProjectOpenAndCloseService projectOpenAndCloseService,
            IProjectLoadAndCloseEventsService projectLoadAndCloseEventsService, IProjectLoadingService projectLoadingService)
        {
            m_projectService = projectService;
            m_projectOpenAndCloseService = projectOpenAndCloseService;
            m_projectLoadAndCloseEventsService = projectLoadAndCloseEventsService;
            m_projectLoadingService = projectLoadingService;
        }

        #endregion Construct

        #region Monobehaviour

        private void Awake()
        {
            m_projectLoadAndCloseEventsService.Register(this);
            m_button.onClick.AddListener(OnButtonClick);
            // The HandMenuButton must be fetched before the ToggleButton call below, or the
            // fallback path that switches the GameObject would be taken.
            m_handMenubutton = GetComponent<HandMenuButton>();
            m_projectLoadingService.LoadingChanged += OnLoadingChanged;
            ToggleButton(m_projectOpenAndCloseService.CanSaveProject);
        }
        
        private void OnDestroy()
        {
            m_projectLoadAndCloseEventsService.UnRegister(this);
            m_button.onClick.RemoveListener(OnButtonClick);
            m_projectLoadingService.LoadingChanged -= OnLoadingChanged;
        }

        #endregion

        #region Private methods

        private void OnButtonClick()
        {
            // Clicks with no selected project do nothing.
            if (m_projectService.SelectedProject != null)
            {
                m_projectOpenAndCloseService.SaveProject();
            }
        }
        
        private void ToggleButton(bool toggle)
        {
            // Fallback for objects without a HandMenuButton. When one is present its ToggleButton
            // is used, because that class warns against enabling or disabling its GameObject
            // directly.
            if (m_handMenubutton == null)
            {
                gameObject.SetActive(toggle);
            }
            else
            {
                m_handMenubutton.ToggleButton(toggle);
            }
        }

        /// <summary>
        /// The loading flag passed in is ignored. Visibility always comes from CanSaveProject at
        /// the time of the event.
        /// </summary>
        private void OnLoadingChanged(bool obj)
        {
            ToggleButton(m_projectOpenAndCloseService.CanSaveProject);
        }
        
        /// <summary>
        /// Runs through the events service registration made in Awake, with close index 1000.
        /// </summary>
        public void OnProjectClose()
        {
            ToggleButton(m_projectOpenAndCloseService.CanSaveProject);
        }
        #endregion
    }
}
