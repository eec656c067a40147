/*
 * Shows the project selected in the project service: its title, last opened date, description and
 * image, one row per kind of content with its count, the total size, and the collaboration room's
 * online state and user count. Commit history is loaded only when its tab is chosen. Zenject fills
 * the services through Construct, Awake caches the repository and wires the buttons, and each
 * OnEnable reads the selected project, starts a fresh cancellation token and refreshes everything.
 * OnDisable cancels that token and drops the room subscription. Local demo projects take their
 * data from the demo metadata service; other projects take it from the cloud repository.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Assets.Talneto.BaselineZ.Platform.Unity.Utils;
using Talneto.BaselineZ.Apps.GeologyApp.AR.Scripts;
using Talneto.BaselineZ.Client.Data.Repository;
using Talneto.BaselineZ.Geology.Demo;
using Talneto.BaselineZ.Platform.AR.UIControl;
using Talneto.BaselineZ.Platform.Core.Cloud;
using Talneto.BaselineZ.Platform.Core.Cloud.Api.Models;
using Talneto.BaselineZ.Platform.Core.Cloud.Repository;
using Talneto.BaselineZ.Platform.Runtime.Session;
using Talneto.BaselineZ.Platform.Unity.Event;
using Talneto.BaselineZ.Platform.Unity.Networking;
using Talneto.BaselineZ.Platform.Unity.Networking.Synchronizing;
using Talneto.BaselineZ.Platform.Unity.Services;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZ.Platform.Unity.Settings;
using Talneto.BaselineZ.Platform.Unity.Utils;
using Talneto.BaselineZPlatform.Platform.Unity.Services;
using DG.Tweening;
using Photon.Pun;
using Photon.Realtime;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Talneto.BaselineZ.Apps.GeologyApp.AR.UI
{
    public class UIProjectDetailedView : MultilayoutController
    {
        public MultilayoutButton    btnBackToProjectList;
        public MultilayoutButton    btnViewInAR;
        public MultilayoutTextMeshPro txtProjectTitle;
        public MultilayoutTextMeshPro txtProjectLastOpenTime;
        public MultilayoutTextMeshPro txtFilesCount;
        public MultilayoutTextMeshPro txtUsersCount;
        public MultilayoutTextMeshPro txtUsersCountTitle;
        public MultilayoutImage imgRoomOnline;
        public MultilayoutImage imgProjectImage;

        public MultilayoutButton btnShowObjectList;
        public MultilayoutButton btnShowDescription;
        public MultilayoutButton btnShowHistory;

        /// <summary>
        /// Its ActiveButton is compared with the history button in OnEnable, so the history text is
        /// reloaded when the screen reopens on that tab.
        /// </summary>
        public ARTabHelper portraitTabs;
        
        // description elements
        public MultilayoutTextMeshPro txtProjectDesc;
        
        // history elements
        public MultilayoutTransform iconLoadHistory;
        public MultilayoutTextMeshPro txtHistory;
        
        // update here with changes to #demo file format.
        private static readonly string[] m_excludeProjectItems = new[]{"area"};
        
        private List<GameObject> m_activeContent = new List<GameObject>();
        
        public GameObject UIProjectContentItemPrefab;
        public Transform ProjectContentItemsParent;
        public Color     InfoTypeActiveColor;
        public Color     InfoTypeInactiveColor;
        private static readonly string NoDescription = "No description.";

        public ProjectModel ActiveProject {
            get;
            private set;
        }

        public Image LoadingIcon;

        private IGeologyMenuNavigation m_navHandler;
        private INavigationService m_navService;
        private IProjectService m_projectService;
        private IRepositoryService   m_repositoryService;
        private IBaselineZCloudService m_cloudService;
        private IDemoMetaDataProviderService m_demoService;
        /// <summary>
        /// Replaced on each OnEnable and cancelled in OnDisable; its token reaches the repository
        /// metadata request, while the history fetch runs with no token.
        /// </summary>
        private CancellationTokenSource m_tokenSource;
        private IPhotonConnectionService m_connectionService;
        private IProjectImageLoadingService m_projectImageLoadingService;
        private ILicenseRightsService m_licenseRightsService;
        /// <summary>
        /// The room whose OnRoomInfoUpdated was subscribed, kept so OnDisable unsubscribes from the
        /// same instance even if PhotonRoom.room changes.
        /// </summary>
        private PhotonRoom m_updateProvider;
        /// <summary>
        /// Project whose history is in txtHistory; OnHistorySelected skips the fetch while it
        /// equals ActiveProject, and it is reset to null when the text is cleared or the fetch
        /// fails.
        /// </summary>
        private ProjectModel m_activeProjectHistory;
        private bool m_loadingHistory;
        /// <summary>
        /// The current project sprite and whether this view owns it; ClearProjectSprite destroys it
        /// only when isUniqueImage is true, so the shared default image and demo images survive.
        /// </summary>
        private Sprite m_projectImageSprite;
        private RuntimeVariableSettings m_runtimeVariableSettings;
        private bool isUniqueImage;

        /// <summary>
        /// Zenject method injection; Awake reads m_cloudService, so this has to run before Awake.
        /// </summary>
        [Inject]
        void Construct(
            ILicenseRightsService              licenseRightsService,
            IGeologyMenuNavigation             geologyMenuNavigation,
            INavigationService                 navigationService,
            IProjectService                    projectService,
            IBaselineZCloudService             baselineZCloudService,
            IDemoMetaDataProviderService       demoMetaDataProviderService,
            IPhotonConnectionService           photonConnectionService,
            IProjectImageLoadingService        projectImageLoadingService,
            RuntimeVariableSettings            runtimeVariableSettings)
        {
            m_licenseRightsService = licenseRightsService;
            m_navHandler = geologyMenuNavigation;
            m_navService = navigationService;
            m_projectService = projectService;
            m_cloudService = baselineZCloudService;
            m_demoService = demoMetaDataProviderService;
            m_connectionService = photonConnectionService;
            m_projectImageLoadingService = projectImageLoadingService;
            m_runtimeVariableSettings = runtimeVariableSettings;
        }

        protected override void Awake() {
            base.Awake();
            
            m_repositoryService = m_cloudService.Projects.Repository;
            btnBackToProjectList.AddListenerToClick(OnBackToProjectList);
            btnShowHistory.AddListenerToClick(OnHistorySelected);
            btnViewInAR.AddListenerToClick(OnClickViewInAR);
        }

        private async void OnClickViewInAR(){
            // The project is handed to the navigation service before the state change that opens
            // the project view.
            m_navService.InitializeProject(ActiveProject);
            await m_navHandler.SetNavigationState(MenuNavigationStateEnum.ProjectView);
        }

        void OnDisable(){
            if ( !Application.isPlaying ){
                return;
            }
            // A null source means OnEnable never ran its setup, so there is no subscription to
            // remove either.
            if ( m_tokenSource == null ){
                return;
            }
            // Cancels the metadata request still pending from the last UpdateProjectDetails; the
            // source itself is disposed at the next OnEnable.
            m_tokenSource.Cancel();
            if ( m_updateProvider != null ){
                m_updateProvider.OnRoomInfoUpdated -= UpdateActiveRoom;
            }
        }

        void OnEnable() {
            if ( !Application.isPlaying ){
                return;
            }
            
            // Snapshot of the selection at enable time; IsLocalDemo, by contrast, reads
            // SelectedProject live.
            ActiveProject = m_projectService.SelectedProject;
            // The old source is disposed and a new one made, so each showing gets a token that was
            // never cancelled.
            m_tokenSource?.Dispose();
            m_tokenSource = new CancellationTokenSource();
            // Runs as async void, so the rest of OnEnable goes on while the details load.
            UpdateProjectDetails(ActiveProject, m_tokenSource.Token);
            
            m_updateProvider = PhotonRoom.room;
            if ( m_updateProvider != null ){
                m_updateProvider.OnRoomInfoUpdated += UpdateActiveRoom;
            }

            // Selecting the history tab is the only other trigger for the history load, so a tab
            // that is already selected is loaded here.
            if ( btnShowHistory.GetActive() == portraitTabs.ActiveButton ){
                OnHistorySelected();
            }
            // The AR button is hidden when the license service reports any missing feature.
            btnViewInAR.SetActive(!m_licenseRightsService.IsMissingFeatures(out _));
        }
        
        /// <summary>
        /// Called on each room info update; it refreshes the online image and user counts without
        /// awaiting the returned task.
        /// </summary>
        private async void UpdateActiveRoom(){
            UpdateNetworkStatsText(ActiveProject, default);
        }

        private async void OnHistorySelected(){
            if ( m_activeProjectHistory == ActiveProject ){
                return;
            }
            
            txtHistory.SetOnBoth(x => {x.gameObject.SetActive(!IsLocalDemo);}, false);
            if ( IsLocalDemo ){
                return;
            }
            
            // The load icon fades in for the fetch and out again once the fetch returns.
            EnableLoadHistoryIcon();
            await UpdateHistoryElements(ActiveProject, default);
            DisableLoadHistoryIcon();
        }

        /// <summary>
        /// Refills the screen for the given project in order: old rows and text are cleared, then
        /// title, date, description and image are set, then the content rows and size, then the
        /// network stats. A null project leaves the screen cleared.
        /// </summary>
        private async void UpdateProjectDetails(ProjectModel activeProject, CancellationToken token = default ){
            if ( m_repositoryService == null ){
                m_repositoryService = m_cloudService.Projects.Repository;
            }
            ClearUIElements();
            if ( activeProject == null ){
                Debug.Log("null project.");
                return;
            }
            txtProjectTitle.SetText(activeProject.Name);
            txtProjectLastOpenTime.SetText(StringUtility.FormatProjectDate(activeProject.LastViewedTime, true));
            UpdateProjectDescription(activeProject);
            btnShowHistory.SetOnBoth(x => {x.gameObject.SetActive(!IsLocalDemo);}, false);
            LoadProjectImage(activeProject);
            if ( IsLocalDemo ){
                btnShowObjectList.GetActive().GetComponentInChildren<TextMeshProUGUI>().horizontalAlignment = HorizontalAlignmentOptions.Center;
                SetProjectElements(SetDemoProjectElements(activeProject));
            }
            else{
                btnShowObjectList.GetActive().GetComponentInChildren<TextMeshProUGUI>().horizontalAlignment = HorizontalAlignmentOptions.Left;
                // Awaited because the rows come from the repository; the token from OnEnable is
                // passed on to the request.
                SetProjectElements(await UpdateProjectElements(activeProject, token));
            }
            
            SetNetworkDetails(UpdateNetworkStatsText(activeProject, token));
        }

        /// <summary>
        /// DOKill drops any fade still running without its OnComplete, so an earlier fade-out
        /// cannot hide the icon after it has been shown again.
        /// </summary>
        void SetLoading(bool isLoading){
            if ( LoadingIcon == null ){
                return;
            }     
            if ( isLoading ){
                LoadingIcon.gameObject.SetActive(true);
            }
            LoadingIcon.DOKill();
            LoadingIcon.DOFade(isLoading ? 1 : 0, 1).OnComplete(() => {
                if ( !isLoading ){
                    LoadingIcon.gameObject.SetActive(false);
                }
            });
        }

        /// <summary>
        /// Falls back to the default cloud image when the service returns null. Only images fetched
        /// for non-demo projects count as unique, so only those are destroyed when replaced.
        /// </summary>
        private async Task LoadProjectImage(ProjectModel model){
            SetLoading(true);  
            var image = await m_projectImageLoadingService.GetProjectImage(model);
            var unique = model.ProjectType != ProjectType.LocalDemo;
            if ( image == null ){
                image = m_runtimeVariableSettings.DefaultCloudImage;
                unique = false;
            }
            // Must come before m_projectImageSprite is overwritten, since ClearProjectSprite reads
            // the previous sprite and flag.
            ClearProjectSprite();
            m_projectImageSprite = image;
            isUniqueImage = unique;
            SetProjectImage(image);
            SetLoading(false);
        }

        private void SetProjectImage(Sprite image){
            // Sets the sprite through SetOnBoth, then fades to full opacity over 0.5 s.
            imgProjectImage.SetOnBoth(x => {x.sprite = image;}, false);
            imgProjectImage.SetOnBoth(x => {x.DOFade(1, .5f);}, false);
        }

        private async void SetNetworkDetails(Task updateTask){
            await updateTask;
        }

        /// <summary>
        /// Size is in bytes and shown in decimal megabytes: 2,500,000 gives 2,500,000 / 1,000,000 =
        /// 2.5, shown as "2.50 Mb"; zero or negative shows " - ".
        /// </summary>
        private void SetProjectSize(long size){
            if ( size <= 0 ){
                txtFilesCount.SetText(" - ");
                return;
            }
            var mb = size / 1000000f;
            txtFilesCount.SetText($"{mb:F2} Mb");
        }

        /// <summary>
        /// Keeps the game objects of the new rows so the next ClearUIElements destroys them; null,
        /// as when no demo data exists, keeps the list that ClearUIElements emptied.
        /// </summary>
        private async void SetProjectElements(List<UIProjectContentItem> content){
            if ( content != null ){
                m_activeContent = content.ConvertAll(x => x.gameObject);
            }
        }

        private List<UIProjectContentItem> SetDemoProjectElements(ProjectModel activeProject){  
            var demoProject = m_demoService.GetProjectData(activeProject.Name);
            // No demo data for this name gives no rows and leaves the size text unchanged.
            if ( demoProject == null ){
                return null;
            }
            
            var projectElements = new List<UIProjectContentItem>();  
            // Demo Size is in megabytes and is scaled to bytes for SetProjectSize: a Size of 1.5
            // becomes 1,500,000 and is shown as "1.50 Mb".
            SetProjectSize(Convert.ToInt64(demoProject.Size * 1000000));
            foreach( var element in demoProject.Assets){
                if ( m_excludeProjectItems.Contains(element.ContentName.ToLowerInvariant() ) ){ continue;}
                projectElements.Add(GenerateElement(element.ContentName, $"{element.Count}"));
            }
            return projectElements;
        }

        private async Task<List<UIProjectContentItem>> UpdateProjectElements(ProjectModel activeProject, CancellationToken token = default ){
            var metadata = await m_repositoryService.GetMetadata(activeProject.Id,  token);
            // One row per ItemType: for example three items of one type and two of another give
            // two rows with counts "3" and "2".
            var groups = metadata.GroupBy(x => x.ItemType)
                .ToDictionary(grp => grp.Key, grp => grp.ToList());          

            SetProjectSize(metadata.Sum(x => x.Size));
            var projectElements = new List<UIProjectContentItem>();
            foreach (var group in groups){
                // The row label and the exclusion check both use the Description of the group's
                // first item.
                if ( m_excludeProjectItems.Contains(group.Value[0].Description.ToLowerInvariant() ) ){ continue;}

                projectElements.Add(GenerateElement(group.Value[0].Description, $"{group.Value.Count}"));
            }
            return projectElements;
        }

        void UpdateProjectDescription(ProjectModel activeProject){
            var text = activeProject.Description;
            if ( IsLocalDemo ){
                // Demo description comes from demo data by project name; null or empty text falls
                // back to NoDescription.
                text = m_demoService.GetProjectData(activeProject.Name)?.Description;
            }
            if ( string.IsNullOrEmpty(text) ){
                text = NoDescription;
            }
            txtProjectDesc.SetText(text);
        }

        void EnableLoadHistoryIcon(){
            iconLoadHistory.SetOnBoth(x => {
                x.gameObject.SetActive(true);
                var localColor = x.GetComponent<Image>().color;
                // Alpha is set to zero first so each fade-in starts from transparent.
                localColor.a = 0;
                x.GetComponent<Image>().color = localColor;
                x.GetComponent<Image>().DOFade(1, .2f);
            }, false);
        }
        
        void DisableLoadHistoryIcon(){
            iconLoadHistory.SetOnBoth(x => {
                x.GetComponent<Image>()
                    .DOFade(0, .2f)
                    .OnComplete(() => {
                        x.gameObject.SetActive(false);
                    });
            }, false);
        }
        
        private void ClearUIElements(){
            // Only the content rows, history and description are cleared here; title, date and
            // image are overwritten later by UpdateProjectDetails.
            m_activeContent.ForEach(x => {Destroy(x.gameObject);});
            m_activeContent.Clear();
            txtHistory.text = "";
            // The history text is gone, so the history tab loads it again.
            m_activeProjectHistory = null;
            txtProjectDesc.text = "";
        }

        void OnBackToProjectList(){
            m_navHandler.SetNavigationState(MenuNavigationStateEnum.ProjectList);
        }

        /// <summary>
        /// Walks the commit chain from the head commit through GetParentCommit until null, adding
        /// each commit as "[date] - message" followed by a blank line. On a failure the lines
        /// gathered so far are still shown.
        /// </summary>
        async Task UpdateHistoryElements(ProjectModel project, CancellationToken token){
            // Set before the first await, so a second tab selection during the fetch returns early
            // in OnHistorySelected.
            m_activeProjectHistory = project;
            m_loadingHistory = true;
            var commitString = "";
            txtHistory.text = commitString;
            try{
                var commit = await m_repositoryService.GetHeadCommit(project.Id, token);    
                while ( commit != null  ){
                    var date = commit.DateTime;
                    if ( date.Year > 1990 ){ //don't show before this, or will fail ToShortDateString
                        commitString += "[" + date.ToShortDateString() + "]"+ " - " + commit.Message + " \n\n";
                    }
                    commit = await m_repositoryService.GetParentCommit(project.Id, commit, token);
                }
            }
            catch ( Exception e ){
                // Not marked as shown, so selecting the history tab again fetches it again.
                m_activeProjectHistory = null;
                Debug.LogError(e.ToString());
            }

            m_loadingHistory = false;
            txtHistory.text = commitString;
            // Turning the layout group off and back on 0.3 s later makes it lay out its children
            // again with the new text.
            var layoutGroup = txtHistory.GetActive().GetComponentInParent<VerticalLayoutGroup>();
            layoutGroup.enabled = false;
            this.InvokeAfterTime(0.3f, () => {layoutGroup.enabled = true;});
        }

        bool IsLocalDemo => m_projectService.SelectedProject?.ProjectType == ProjectType.LocalDemo;

        /// <summary>
        /// Sets the room status for the project: single-user demos hide the online image and both
        /// counts; otherwise the count first shows "0 / participants", and collaboration projects
        /// then connect to the lobby and look up the room.
        /// </summary>
        async Task UpdateNetworkStatsText(ProjectModel project, CancellationToken token){
            var activeUsers = 0;
            var SingleUserDemo = ActiveProject.IsDemo && !m_projectService.IsCollaboration();
            imgRoomOnline.SetOnBoth(x => {x.gameObject.SetActive(!SingleUserDemo);}, false);
            txtUsersCount.SetOnBoth(x => {x.gameObject.SetActive(!SingleUserDemo);}, false);
            txtUsersCountTitle.SetOnBoth(x => {x.gameObject.SetActive(!SingleUserDemo);}, false);
            if ( SingleUserDemo ){
                return;
            }

            SetParticipantText(activeUsers, project?.Participants?.Length);
            if ( !m_projectService.IsCollaboration() ){
                return;
            }

            var roomId = m_projectService.GetCollabRoomIdentifier(project);
            
            imgRoomOnline.SetOnBoth(x => {x.color = Color.grey;}, false);

            await m_connectionService.EnsureConnectedToLobby();
        
            RoomInfo info = await m_connectionService.GetRoomInfo(roomId);

            // In offline mode the image turns red and the count stays at 0.
            if ( PhotonNetwork.OfflineMode ){
                imgRoomOnline.SetOnBoth(x => {x.color = Color.red;}, false);
                return;
            }
            
            if ( info != null ){
                DebugTools.Log($"got room info: {info.Name} - {info.PlayerCount}");
                imgRoomOnline.SetOnBoth(x => {x.color = Color.green;}, false);
                // For example 2 players in the room and 5 participants give "2 / 5" after the
                // short delay.
                activeUsers = info.PlayerCount;
            }
            else{
                DebugTools.Log("no room info: "+project.Name);
                imgRoomOnline.SetOnBoth(x => {x.color = Color.grey;}, false);

            }       
            
            await Task.Delay(50);
            SetParticipantText(activeUsers, project?.Participants?.Length);
        }

        void SetParticipantText(int activeUsers, int? allUsersCount){
            // A null count, from a missing project or participant list, shows only the active
            // users: (3, null) gives "3", (3, 7) gives "3 / 7".
            string s = allUsersCount.HasValue ? allUsersCount.GetValueOrDefault().ToString() : null;
            if (!string.IsNullOrEmpty(s)){
                txtUsersCount.text = $"{activeUsers} / {s}";
            }
            else{
                txtUsersCount.text = $"{activeUsers}";
            }
        }

        UIProjectContentItem GenerateElement(string itemName, string count){
            // The UIProjectContentItem may sit on a child of the prefab root; it is what gets
            // returned and placed.
            var  element = Instantiate(UIProjectContentItemPrefab).GetComponentInChildren<UIProjectContentItem>();
            element.SetText(itemName, count);
            element.transform.SetParent(ProjectContentItemsParent);
            // SetParent keeps world scale by default, so local scale is reset to one under the new
            // parent.
            element.transform.localScale = Vector3.one;
            return element;
        }

        void ClearProjectSprite(){
            // Only sprites this view owns are destroyed; the field is left set and is overwritten
            // by LoadProjectImage right after.
            if ( isUniqueImage && m_projectImageSprite != null ){
                UnityEngine.Object.Destroy(m_projectImageSprite);
            }
        }
    }
}
