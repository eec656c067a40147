/*
 * Plays video in a window using one of two VideoController objects. The Unity player is used when
 * the application type is HoloISB or the project was imported from a local file; otherwise the
 * AVPro player is used. Awake activates that controller and registers for project-close callbacks,
 * and OnDestroy unregisters. SetupVideoContainer finds a file name or resource clip for a
 * ContentItem on the heavy-operation queue and hands it to the active controller, marking the
 * window as loading meanwhile. Before the project closes, the player handler is destroyed and the
 * controller is disposed.
 */
using System.Threading.Tasks;
using Talneto.BaselineZ.Platform.Unity.ARRooms.Domain;
using Talneto.BaselineZ.Platform.Unity.ARRooms.Room;
using Talneto.BaselineZ.Platform.Unity.ARRooms.UIControls.Video;
using Talneto.BaselineZ.Platform.Unity.Services;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZPlatform.Platform.Unity.ARRooms.WindowSystem;
using UnityEngine;
using Zenject;

namespace Talneto.BaselineZ.Platform.Unity.ARRooms.WindowSystem
{
    public class Video2DContainer : ContentContainer, IBeforeProjectCloseHandlerAsync
    {
        [SerializeField]
        private VideoController m_unityVideoPlayer;

        [SerializeField]
        private VideoController m_avproVideoPlayer;

        [SerializeField]
        private VideoPlayerHandler m_videoPlayerHandler;

        public VideoController ActiveController => m_activeController;

        public int BeforeProjectCloseAsyncCallbackIndex => -1;
        IProjectContentService m_projectContentService;
        IProjectService m_projectService;
        private IUnityThreadHelperService m_unityThreadHelperService;
        private IProjectLoadAndCloseEventsService m_projectLoadAndCloseEventsService;
        private ApplicationType m_applicationType;

        private VideoController m_activeController = null;

        /// <summary>
        /// Awake reads m_projectLoadAndCloseEventsService, m_projectService and m_applicationType,
        /// so injection has to happen before Awake.
        /// </summary>
        [Inject]
        void Construct(IProjectContentService projectContentService, IProjectService projectService, IUnityThreadHelperService unityThreadHelperService,
            IProjectLoadAndCloseEventsService projectLoadAndCloseEventsService, ApplicationType applicationType)
        {
            m_projectContentService = projectContentService;
            m_projectService = projectService;
            m_unityThreadHelperService = unityThreadHelperService;
            m_projectLoadAndCloseEventsService = projectLoadAndCloseEventsService;

            m_applicationType = applicationType;
        }

        void Awake()
        {
            m_projectLoadAndCloseEventsService.Register(this);



            var vc = (m_applicationType == ApplicationType.HoloISB || m_projectService.ImportType == ImportType.LocalFile) ? m_unityVideoPlayer : m_avproVideoPlayer;
            EnableVideoController(m_activeController = vc);
        }

        void OnDestroy()
        {
            m_projectLoadAndCloseEventsService.UnRegister(this);
        }

        public async void SetupVideoContainer(Content2DFiller content2DFiller, ContentItem item, HoloWindow holoWindow)
        {
            holoWindow.IsLoading = true;
            await m_unityThreadHelperService.QueueHeavyOperationsAwaitable(async () =>
            {
                // Only FromRepositoryStream, FromFile and FromResources lead to SetupPlayer; for
                // any other source, the queued work just clears the loading flag.
                if (item.ContentSource == ContentSource.FromRepositoryStream || item.ContentSource == ContentSource.FromFile)
                {
                    string fileName = string.Empty;

                    // A repository-stream item without a download id yields an empty file name, so
                    // no player is set up.
                    if (item.ContentSource == ContentSource.FromRepositoryStream && !string.IsNullOrEmpty(item.DownloadModel.Id))
                    {
                        var downloadedFile = await content2DFiller.DownloadRepositoryAttachment(item.DownloadModel);
                        fileName = await m_projectContentService.WriteVideoBytesToDisk(downloadedFile);
                    }
                    else if (item.ContentSource == ContentSource.FromFile)
                    {
                        // A FromFile item with a download id is downloaded first; without one, its
                        // stored FileName is used as is.
                        fileName = (!string.IsNullOrEmpty(item.DownloadModel.Id) ? await content2DFiller.DownloadAttachment(item.DownloadModel) : item.DownloadModel.FileName);

                    }

                    if (!string.IsNullOrEmpty(fileName))
                    {
                        m_activeController.SetupPlayer(fileName);
                    }
                }

                if (item.ContentSource == ContentSource.FromResources)
                {
                    // The URL is used as a Resources path and the result is cast to VideoClip; a
                    // missing asset gives null to SetupPlayer.
                    m_activeController.SetupPlayer((UnityEngine.Video.VideoClip)Resources.Load(item.DownloadModel.Url));
                }

                // IsLoading is cleared only at the end of the queued work, so if a download or
                // write throws, it stays set.
                holoWindow.IsLoading = false;
            });
        }

        private void EnableVideoController(VideoController videoController)
        {
            // When the argument is one of the two fields, exactly one player object is left
            // active.
            m_unityVideoPlayer.gameObject.SetActive(m_unityVideoPlayer == videoController);
            m_avproVideoPlayer.gameObject.SetActive(m_avproVideoPlayer == videoController);

            m_activeController = videoController;
        }

        public async Task OnBeforeProjectCloseAsync()
        {
            // Destroys only the handler component, not its GameObject, then awaits disposal of the
            // controller chosen in Awake.
            Destroy(m_videoPlayerHandler);
            await m_activeController.Dispose();
        }
    }
}
