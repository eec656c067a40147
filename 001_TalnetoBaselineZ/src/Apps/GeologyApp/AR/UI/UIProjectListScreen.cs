/*
 * Rebuilds the project rows from ProjectListService every time the screen is enabled. Each row
 * selects its project and moves navigation to the details screen. Each row also starts its own
 * image load. The sign-in button shows only while the cloud service is not connected. A completed
 * sign-in, whether by web view event or device code callback, calls OnEnable again, which
 * refreshes both the rows and the button.
 */
using System.Collections.Generic;
using Assets.Talneto.BaselineZHead.Systems.SignIn.Scripts;
using Talneto.BaselineZ.Apps.GeologyApp.AR.Scripts;
using Talneto.BaselineZ.Platform.Core.Cloud;
using Talneto.BaselineZ.Platform.Core.Cloud.Api.Models;
using Talneto.BaselineZ.Platform.Systems.MenuPanels.ProjectsPanel;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZ.Platform.Unity.Settings;
using Talneto.BaselineZ.Platform.Unity.Utils;
using Talneto.BaselineZ.Platform.MRTK.UIControl.SignIn;
using Talneto.BaselineZPlatform.Platform.Core.Cloud.Infrastructure;
using Talneto.BaselineZPlatform.Platform.Unity.Services;
using Talneto.BaselineZPlatform.Systems.ServerSelection;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Talneto.BaselineZ.Apps.GeologyApp.AR.UI
{
    /// <summary>
    /// The list of projects: a row per project, named after it; opening a row selects the project
    /// and shows its details. Signing in, on the server chosen, adds the account's cloud projects.
    /// </summary>
    public class UIProjectListScreen : MonoBehaviour
    {
        public UIProjectListElement ProjectRowPrefab;
        public Transform ProjectRowsParent;
        public ServerSelectionDropdown ServerSelection;
        public Button SignInButton;
        public WebViewSignInAR WebViewSignIn;
        public DeviceCodeFlowScreenControllerAR DeviceCodeFlow;

        /// <summary>
        /// Holds the rows built by the latest OnEnable; the next OnEnable destroys and replaces
        /// them.
        /// </summary>
        private readonly List<UIProjectListElement> m_rows = new List<UIProjectListElement>();
        private ProjectListService m_projectListService;
        private IProjectService m_projectService;
        private IGeologyMenuNavigation m_navigation;
        private IProjectImageLoadingService m_imageLoadingService;
        private RuntimeVariableSettings m_runtimeVariableSettings;
        private IBaselineZCloudService m_cloudService;

        [Inject]
        public void Construct(ProjectListService projectListService, IProjectService projectService, IGeologyMenuNavigation navigation,
            IProjectImageLoadingService imageLoadingService, RuntimeVariableSettings runtimeVariableSettings, IBaselineZCloudService cloudService)
        {
            m_cloudService = cloudService;
            m_projectListService = projectListService;
            m_projectService = projectService;
            m_navigation = navigation;
            m_imageLoadingService = imageLoadingService;
            m_runtimeVariableSettings = runtimeVariableSettings;
        }

        private void Awake()
        {
            SignInButton.onClick.AddListener(SignIn);
            // A successful web sign-in reruns OnEnable directly, so the newly available cloud
            // projects appear and the sign-in button hides.
            WebViewSignIn.OnSuccesfullWebSignIn += (sender, args) => OnEnable();
        }

        private void OnEnable()
        {
            SignInButton.gameObject.SetActive(!m_cloudService.Connected);
            // Unity destroys objects at the end of the frame, but the list is cleared at once, so
            // old rows are never mixed with the new ones.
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
                // The lambda captures this iteration's project, because a foreach variable is a
                // fresh variable on each pass. Each row therefore opens its own project.
                row.btnOpenProject.onClick.AddListener(() => OpenProject(project));
                m_rows.Add(row);
                // LoadImage is async void and is not awaited, so every row's image loads
                // concurrently while the loop goes on.
                LoadImage(row);
            }
        }

        /// <summary>
        /// Signs in on the chosen server by its device code where it asks for one, else by its
        /// login page in the web view.
        /// </summary>
        private async void SignIn()
        {
            var server = ServerSelection.SelectedServer;
            // Any result other than Success ends the sign-in here without showing a message.
            if (await m_cloudService.ConnectToBaselineZ(server) != ConnectResult.Success)
            {
                return;
            }

            // UseDeviceCodeFlow is read only after connecting, so the choice follows the server
            // just connected to.
            if (m_cloudService.UseDeviceCodeFlow)
            {
                // The device code page is fully shown before login starts. OnEnable is passed as
                // the completion callback to refresh the list.
                await DeviceCodeFlow.Page.ShowPage();
                DeviceCodeFlow.TryStartLogin(server, OnEnable);
            }
            else
            {
                // The web view path refreshes through the OnSuccesfullWebSignIn handler added in
                // Awake.
                WebViewSignIn.TryStartLogin(server);
            }
        }

        private void OpenProject(ProjectModel project)
        {
            m_projectService.SelectProject(project);
            // The project is selected before navigating, so the selection is already in place when
            // the details screen is activated.
            m_navigation.SetNavigationState(MenuNavigationStateEnum.ProjectDetails);
        }

        private async void LoadImage(UIProjectListElement row)
        {
            row.SetLoading(true);
            var image = await m_imageLoadingService.GetProjectImage(row.Model);
            // A null image falls back to DefaultCloudImage, with false as the second argument; a
            // loaded image is passed with true.
            row.SetImage(image != null ? image : m_runtimeVariableSettings.DefaultCloudImage, image != null);
            row.SetLoading(false);
        }
    }
}
