/*
 * Signs the user out when the app comes back after a pause longer than SignOutAfterMinutes. Pauses
 * and resumes arrive from two sources, headset unmount and mount events from OVRManager and
 * Unity's focus callback, and both run the same two handlers. A pause stamps the time and asks the
 * startup service to store session details; a resume measures the gap, resets the stamp, and past
 * the limit closes any selected project before signing out, or signs out at once when none is
 * selected.
 */
using System;
using System.Threading.Tasks;
using Talneto.BaselineZ.Geology.Unity.Services.Interfaces;
using Talneto.BaselineZ.Platform.Core.Utils;
using Talneto.BaselineZ.Platform.Unity.Application;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZ.Platform.Unity.Utils;
using Talneto.BaselineZPlatform.Platform.Unity.Services.Interfaces;
using NaughtyAttributes;
using UnityEngine;
using Zenject;
using Logger = Talneto.BaselineZPlatform.Platform.Interfaces.Logger;

namespace Talneto.BaselineZHead.Scripts.Support
{
    public class SignOutAfterApplicationPause : MonoBehaviour
    {
        public int SignOutAfterMinutes = 15;
        [SerializeField] private float m_delayInSeconds = 1;

        private ISignInService m_signInService;
        private IProjectService m_projectService;
        private IProjectOpenAndCloseService m_projectClosingService;
        private IStartUpService m_startupService;
        private ApplicationType m_applicationType;
        /// <summary>
        /// Set at construction and at each resume, so a resume event with no pause before it
        /// measures from when this component was created or last resumed.
        /// </summary>
        private DateTime m_pausedTime = DateTime.Now;
        /// <summary>
        /// Rebuilt on each read, so an edit to SignOutAfterMinutes applies at the next resume; 15
        /// gives a 15 minute span.
        /// </summary>
        private TimeSpan m_signOutAfterTimespan => new TimeSpan(0, SignOutAfterMinutes, 0);

        [Inject]
        public void Construct(ISignInService signInService, 
            IProjectService projectService, 
            IProjectOpenAndCloseService projectClosingService, 
            IStartUpService startUpService,
            ApplicationType applicationType)
        {
            m_signInService = signInService;
            m_projectService = projectService;
            m_projectClosingService = projectClosingService;
            m_startupService = startUpService;
            m_applicationType = applicationType;
        }

        private void Awake()
        {
            // Mounting the headset counts as a resume and unmounting as a pause.
            OVRManager.HMDMounted += OnApplicationUnpaused;
            OVRManager.HMDUnmounted += OnApplicatioPaused;

        }

        private void OnDestroy()
        {
            OVRManager.HMDMounted -= OnApplicationUnpaused;
            OVRManager.HMDUnmounted -= OnApplicatioPaused;
        }

        /// <summary>
        /// If both sources report one pause, the later pause call moves the stamp forward, and the
        /// second resume measures from the first one, so only one sign-out can follow.
        /// </summary>
        private void OnApplicationFocus(bool hasFocus)
        {
            if (hasFocus)
                OnApplicationUnpaused();
            else
                OnApplicatioPaused();
        }

        private void OnApplicatioPaused()
        {
            DebugTools.Log("Application Paused. Time = " + DateTime.Now.ToLongTimeString());

            m_pausedTime = DateTime.Now;
            m_startupService.StoreSessionDetails(true);
        }

        private void OnApplicationUnpaused()
        {
            DebugTools.Log($"Application Unpaused. Time = {DateTime.Now.ToLongTimeString()}. Paused time in minutes: {(DateTime.Now - m_pausedTime).TotalMinutes}");

            var currentTime = DateTime.Now;

            var pausedTimeSpan = currentTime - m_pausedTime;
            // Resetting here makes a resume with no pause in between measure from this moment.
            m_pausedTime = currentTime;

            // Strictly greater: with 15 minutes, a 15:00 gap keeps the session and a 15:01 gap
            // signs out.
            if (pausedTimeSpan > m_signOutAfterTimespan)
            {
                Debug.Log($"Going back to Sign in - Application has been paused for more than {SignOutAfterMinutes} minutes. (paused for {(int)pausedTimeSpan.TotalMinutes} minutes). ");
                CloseAndSignOut();
            }           
        }

        [Button("Test SignOut")]
        public async void CloseAndSignOut()
        {
            if (m_projectService.SelectedProject != null)
            {
                // The delay is converted to milliseconds, e.g. 1.25 s waits 1250 ms.
                await Task.Delay(Mathf.RoundToInt(m_delayInSeconds * 1000));
                // SignOut is handed to the close service as its callback instead of being called
                // here.
                m_projectClosingService.CloseProject(SignOut, false);
            }
            else
            {
                SignOut();
            }
        }

        private async void SignOut()
        {
            // HeadXR runs the synchronous sign-out hook; other application types await the async
            // one; in both cases the sign-in service signs out afterwards.
            if (m_applicationType == ApplicationType.HeadXR)
            {
                ApplicationServices.OnSignOut();
            }
            else
            {
                await ApplicationServices.OnSignOutAsync();
            }

            m_signInService.SignOut();
        }
    }
}
