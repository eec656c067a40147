/*
 * Keeps one current ProgressType and re-raises every change as ProgressTypeUpdated. The type is
 * driven by events from presentation setup, cloud saving and loading permission, and by direct
 * calls. The constructor subscribes to those services, so all four dependencies must be non-null.
 * Each assignment fires the event, even when the value is unchanged, and shifts the old value into
 * PreviousProgressType. Numeric progress is sent to the main thread before ProgressUpdated is
 * raised.
 */
using System;
using Talneto.BaselineZ.Platform.Core.Cloud.Projects.RoomPresentation;
using Talneto.BaselineZ.Platform.Core.Services.Interfaces;
using Talneto.BaselineZ.Platform.Unity.Presentation.Scripts.Service;
using Talneto.BaselineZ.Platform.Unity.Serialization;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Services
{
    public class ProgressMonitorService : IProgressMonitorService,IService
    {
        public event Action<float> ProgressUpdated;
        public event Action<string> ProgressTextUpdated;
        public event Action<ProgressType> ProgressTypeUpdated;

        private IUnityThreadHelperService m_mainThread;
        private IPresentationSetupService m_presentationService;
        private ISerializationCloudService m_serializationCloudService;
        private ILoadingPermissionService m_loadingPermissionService;

        public ProgressMonitorService(IUnityThreadHelperService threadHelperService, IPresentationSetupService presentationService, ISerializationCloudService serializationCloudService, ILoadingPermissionService loadingPermissionService)
        {
            m_mainThread = threadHelperService;
            m_presentationService = presentationService;
            m_serializationCloudService = serializationCloudService;
            m_loadingPermissionService = loadingPermissionService;

            m_presentationService.RoomStatesInitialized += OnRoomStatesInitialized;
            m_presentationService.PresentationImporterStarted += OnPresentationImport;
            m_presentationService.ManualUpdateFinished += OnManualStoryUpdateFinished;
            m_serializationCloudService.OnStartSaving += OnStartSaving;
            m_serializationCloudService.OnDoneSaving += OnDoneSaving;
            m_loadingPermissionService.OnPhotonRoomPropertiesForOtherUsersReady += OnOtherUserReady;
            
        }

        private ProgressType m_progressType;
        private ProgressType m_previousProgressType;
        /// <summary>
        /// Setting LOADING and then SETTINGUP leaves PreviousProgressType as LOADING. Setting
        /// SETTINGUP again makes it SETTINGUP, and LOADING is lost.
        /// </summary>
        public ProgressType ProgressType {
            get
            {
                return m_progressType;
            }
            set
            {
                m_previousProgressType = m_progressType;
                m_progressType = value;
                ProgressTypeUpdated?.Invoke(value); 
            } 
        }

        public ProgressType PreviousProgressType {
            get
            {
                return m_previousProgressType;
            }
        }

        /// <summary>
        /// Only a published presentation switches to SETTINGUP_PRESENTATION. A null or unpublished
        /// one leaves the type unchanged.
        /// </summary>
        private void OnPresentationImport(RoomPresentation presentation)
        {
            if (presentation == null) return;
            if (presentation.Features.HasFlag(PresentationFeatures.Published))
            {
                ProgressType = ProgressType.SETTINGUP_PRESENTATION;
            }
        }

        /// <summary>
        /// Public, with the same effect as the RoomStatesInitialized handler.
        /// </summary>
        public void OnRoomStatesRead()
        {
            ProgressType = ProgressType.SETTINGUP;
        }

        private void OnManualStoryUpdateFinished()
        {
            ProgressType = ProgressType.NONE;
        }

        private void OnRoomStatesInitialized()
        {
            ProgressType = ProgressType.SETTINGUP;
        }
        private void OnStartSaving()
        {
           ProgressType = ProgressType.SAVING;
        }
        private void OnDoneSaving()
        {
           ProgressType = ProgressType.NONE;
        }
        public void StartLoading()
        {
            ProgressType = ProgressType.LOADING;
        }

        public void StartPreload()
        {
            ProgressType = ProgressType.PRELOAD;
        }
        /// <summary>
        /// Ends loading in SETTINGUP, not NONE. NONE is reached only when a manual update finishes
        /// or saving is done.
        /// </summary>
        public void StopLoading()
        {
            ProgressType = ProgressType.SETTINGUP;
        }
        /// <summary>
        /// The loading-permission event that other users' Photon room properties are ready also
        /// ends loading.
        /// </summary>
        private void OnOtherUserReady()
        {
            StopLoading();
        }

        /// <summary>
        /// Callers may be on any thread. DoRefresh, and so every ProgressUpdated handler, runs on
        /// the main thread.
        /// </summary>
        public void ProgressUpdate(float progress)
        {
            m_mainThread.EnsureMainThread(() => DoRefresh(progress) );
        }

        private void DoRefresh(float progress)
        {
            ProgressUpdated?.Invoke(progress);
        }

        public void Reset()
        {
            
        }
    }
}
