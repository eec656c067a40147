/*
 * Decides whether a hand-menu entry is shown. The main menu button is refreshed from
 * IsButtonSuitable at Awake, when the project view model changes and when presentation features
 * update. Subclasses can tighten the rule by overriding IsButtonSuitable. They can also extend
 * Awake and OnDestroy, which hold the subscriptions.
 */
using Talneto.BaselineZ.Platform.Core.Cloud;
using Talneto.BaselineZ.Platform.Core.Cloud.Projects.RoomPresentation;
using Talneto.BaselineZ.Platform.Unity.Services;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZ.Platform.Unity.Presentation.Scripts.Service;
using Talneto.BaselineZPlatform.Platform.Unity.MainMenu;
using UnityEngine;
using Zenject;

namespace Talneto.BaselineZHead.Systems.UIControls.Panels.HandMenu.New.Scripts
{
    public class ShowOnProjectModelHandMenuUI : MonoBehaviour
    {
        [SerializeField]
        protected MainMenuButton m_mainMenuButton;
        
        [SerializeField]
        private bool m_hideOnPresentation;

        protected IProjectService m_projectService;
        private IPresentationSetupService m_presentationSetupService;
        private IBaselineZCloudService m_baselineZCloudService;

        [Inject]
        private void Construct(IProjectService projectService,
            IPresentationSetupService presentationSetupService,
            IBaselineZCloudService baselineZCloudService)
        {
            m_projectService = projectService;
            m_presentationSetupService = presentationSetupService;
            m_baselineZCloudService = baselineZCloudService;
        }
        
        protected virtual void Awake()
        {
            m_projectService.ProjectViewModelChanged += OnProjectViewModelChanged;
            m_presentationSetupService.OnFeaturesUpdated += OnStoryFeaturesUpdated;
            m_mainMenuButton.ToggleButton(IsButtonSuitable());
        }

        protected virtual void OnDestroy()
        {
            m_projectService.ProjectViewModelChanged -= OnProjectViewModelChanged;
            m_presentationSetupService.OnFeaturesUpdated -= OnStoryFeaturesUpdated;
        }

        private void OnProjectViewModelChanged(object sender, ProjectViewModelChanged e)
        {
            m_mainMenuButton.ToggleButton(IsButtonSuitable());
        }

        private void OnStoryFeaturesUpdated(PresentationFeatures features)
        {
            m_mainMenuButton.ToggleButton(IsButtonSuitable());
        }

        protected virtual bool IsButtonSuitable()
        {
            var projectHasModel = m_projectService.ProjectViewModel != null;
            // A room counts as a presentation room only when it is also published; an unpublished
            // presentation room is treated like any other.
            var isPresentationRoom = m_presentationSetupService.IsPresentationRoom && m_presentationSetupService.IsPresentationPublished;
            // Having no active project counts as not being the owner.
            var isProjectOwner = m_baselineZCloudService.Projects.ActiveProject != null && m_baselineZCloudService.Projects.ActiveProject.IsOwner;
            // When m_hideOnPresentation is false, this is always true.
            var onlyIfNotInPresentation = !m_hideOnPresentation || isProjectOwner || m_presentationSetupService.DoEnableControls;
            // A model is always required. In a published presentation room the entry also needs
            // the flag off, project ownership or enabled controls. For example, a published room
            // with the flag set, a non-owner and controls off gives false; the same case as owner
            // gives true.
            return projectHasModel && (!isPresentationRoom || (isPresentationRoom && onlyIfNotInPresentation));
        }
    }
}
