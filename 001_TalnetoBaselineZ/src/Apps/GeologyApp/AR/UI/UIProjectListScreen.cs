using System.Collections.Generic;
using Talneto.BaselineZ.Apps.GeologyApp.AR.Scripts;
using Talneto.BaselineZ.Platform.Core.Cloud.Api.Models;
using Talneto.BaselineZ.Platform.Systems.MenuPanels.ProjectsPanel;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZ.Platform.Unity.Settings;
using Talneto.BaselineZ.Platform.Unity.Utils;
using Talneto.BaselineZPlatform.Platform.Unity.Services;
using UnityEngine;
using Zenject;

namespace Talneto.BaselineZ.Apps.GeologyApp.AR.UI
{
    /// <summary>
    /// The list of projects: a row per project, named after it; opening a row selects the project
    /// and shows its details.
    /// </summary>
    public class UIProjectListScreen : MonoBehaviour
    {
        public UIProjectListElement ProjectRowPrefab;
        public Transform ProjectRowsParent;

        private readonly List<UIProjectListElement> m_rows = new List<UIProjectListElement>();
        private ProjectListService m_projectListService;
        private IProjectService m_projectService;
        private IGeologyMenuNavigation m_navigation;
        private IProjectImageLoadingService m_imageLoadingService;
        private RuntimeVariableSettings m_runtimeVariableSettings;

        [Inject]
        public void Construct(ProjectListService projectListService, IProjectService projectService, IGeologyMenuNavigation navigation,
            IProjectImageLoadingService imageLoadingService, RuntimeVariableSettings runtimeVariableSettings)
        {
            m_projectListService = projectListService;
            m_projectService = projectService;
            m_navigation = navigation;
            m_imageLoadingService = imageLoadingService;
            m_runtimeVariableSettings = runtimeVariableSettings;
        }

        private void OnEnable()
        {
            m_rows.ForEach(row => Destroy(row.gameObject));
            m_rows.Clear();
            foreach (var project in m_projectListService.GetProjects())
            {
                var row = Instantiate(ProjectRowPrefab, ProjectRowsParent);
                row.name = project.Name;
                row.SetModel(project);
                row.txtProjectTitle.text = project.Name;
                row.txtProjectLastOpenTime.text = StringUtility.FormatProjectDate(project.LastViewedTime, false);
                row.SetLocalIcon();
                row.btnOpenProject.onClick.AddListener(() => OpenProject(project));
                m_rows.Add(row);
                LoadImage(row);
            }
        }

        private void OpenProject(ProjectModel project)
        {
            m_projectService.SelectProject(project);
            m_navigation.SetNavigationState(MenuNavigationStateEnum.ProjectDetails);
        }

        private async void LoadImage(UIProjectListElement row)
        {
            row.SetLoading(true);
            var image = await m_imageLoadingService.GetProjectImage(row.Model);
            row.SetImage(image != null ? image : m_runtimeVariableSettings.DefaultCloudImage, image != null);
            row.SetLoading(false);
        }
    }
}
