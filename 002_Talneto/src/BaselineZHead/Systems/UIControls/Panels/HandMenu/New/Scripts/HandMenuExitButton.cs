/*
 * Exit button whose click and tooltip both depend on project state. The tooltip shows the exit-app
 * text when the current project view model is null and the exit-project text otherwise. It is set
 * in Awake and refreshed on ProjectViewModelChanged. A click with a selected project only closes
 * that project. With no selected project it still calls CloseProject, passing a callback that
 * performs the application-wide sign-out and the sign-in service sign-out.
 */
using Talneto.BaselineZ.Platform.Unity.Application;
using Talneto.BaselineZ.Platform.Unity.Controllers;
using Talneto.BaselineZ.Platform.Unity.Services;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZ.Systems.Tooltip;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Talneto.BaselineZHead.Systems.UIControls.Panels.HandMenu.New.Scripts
{
    public class HandMenuExitButton : MonoBehaviour
    {
        #region Editor variables

        #pragma warning disable 649, 169

        [Header("UI References")]
        [SerializeField] private Button m_button;
        [SerializeField] private TooltipOnObject m_tooltip;
        
        [Header("Settings")]
        [SerializeField] private string m_tooltipTextExitApp;
        [SerializeField] private string m_tooltipTextExitProject;

        #pragma warning restore 649
        #endregion

        #region Properties

        private IProjectService m_projectService;
        private Talneto.BaselineZPlatform.Platform.Unity.Services.Interfaces.IProjectOpenAndCloseService m_projectOpenAndCloseService;
        private ISignInService m_signInService;
        private ApplicationType m_applicationType;

        #endregion

        #region Construct

        [Inject]
        private void Construct(IProjectService projectService, Talneto.BaselineZPlatform.Platform.Unity.Services.Interfaces.IProjectOpenAndCloseService projectOpenAndCloseService,
            ISignInService signInService, ApplicationType applicationType)
        {
            m_projectService = projectService;
            m_projectOpenAndCloseService = projectOpenAndCloseService;
            m_signInService = signInService;
            m_applicationType = applicationType;
        }

        #endregion Construct

        #region Monobehaviour
        private void Awake()
        {
            m_button.onClick.AddListener(OnButtonClick);
            
            m_projectService.ProjectViewModelChanged += OnProjectViewModelChanged;
            // Sets the tooltip from the current view model, because the change event only covers
            // later updates.
            ChangeTooltipText(m_projectService.ProjectViewModel);

        }
        private void OnDestroy()
        {
            m_button.onClick.RemoveListener(OnButtonClick);
            m_projectService.ProjectViewModelChanged -= OnProjectViewModelChanged;
        }

        #endregion

        private void OnProjectViewModelChanged(object sender, ProjectViewModelChanged e)
        {
            ChangeTooltipText(e.CurrentProjectViewModel);
        }

        private void ChangeTooltipText(IProjectViewModel projectViewModel)
        {
            // A null view model means no project is shown, so the button is presented as leaving
            // the application.
            m_tooltip.Text = projectViewModel == null ? m_tooltipTextExitApp : m_tooltipTextExitProject;
        }
        
        #region Private methods

        /// <summary>
        /// The click branches on SelectedProject, while the tooltip branches on ProjectViewModel;
        /// these are separate properties of the project service.
        /// </summary>
        private void OnButtonClick()
        {
            // Project open
            if (m_projectService.SelectedProject != null)
            {
                // No callback is passed, so nothing further happens after the project is closed.
                m_projectOpenAndCloseService.CloseProject(null);
            }
            // Signout
            else
            {
                // The sign-out steps are handed to CloseProject as a callback instead of being run
                // here. ApplicationServices.OnSignOut runs before the sign-in service's SignOut.
                m_projectOpenAndCloseService.CloseProject(() =>
                {
                    ApplicationServices.OnSignOut();
                    m_signInService.SignOut();
                });
            }
        }

        #endregion
    }
}
