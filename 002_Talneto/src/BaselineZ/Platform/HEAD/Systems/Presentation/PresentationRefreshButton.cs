/*
 * Turns a button into a trigger for reloading the presentation through the presentation setup
 * service. While the awaited refresh runs, it shows the busy icon and enables the rotator, then
 * restores the normal icon once the refresh completes. The service is fetched from the service
 * container in Awake. The click listener is attached in OnEnable and removed in OnDisable, so
 * clicks only reach it while the component is enabled.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;
using Talneto.BaselineZPlatform.UIAssets.Scripts;
using Talneto.BaselineZ.Platform.Core.Services;
using Talneto.BaselineZ.Platform.Unity.Presentation.Scripts.Service;

namespace Talneto.BaselineZ.Platform.HEAD.Systems.Presentation
{
    public class PresentationRefreshButton : MonoBehaviour
    {
        [Header("UI References")]
        public Button Button;
        public Image Icon;
        public Rotator RotatorScript;
        
        [Header("Icons")]
        public Sprite RefreshIcon;
        public Sprite BusyIcon;

        private IPresentationSetupService m_presentationService;
        
        private void Awake()
        {
            m_presentationService = ServiceContainer.Instance.GetService<IPresentationSetupService>();
        }
        
        private void OnEnable()
        {
            Button.onClick.AddListener(RefreshPresentation);
        }
        
        private void OnDisable()
        {
            Button.onClick.RemoveAllListeners();
        }

        /// <summary>
        /// The handler returns to its caller at the await. The later check on Button skips the
        /// visual reset if the referenced Button has been destroyed by the time the refresh
        /// finishes.
        /// </summary>
        private async void RefreshPresentation()
        {
            UpdateButtonVisuals(true);
            
            await m_presentationService.RefreshPresentation();

            if (Button != null)
            {
                UpdateButtonVisuals(false);
            }
        }

        private void UpdateButtonVisuals(bool isRefreshing)
        {
            if (RotatorScript == null)
            {
                Debug.LogError("RotatorScript is not assigned", this.gameObject);
            }
            RotatorScript.enabled = isRefreshing;
            // Rotation is reset to identity on both transitions, so the swapped sprite starts
            // upright whatever angle the icon was left at.
            Icon.transform.localRotation = Quaternion.identity;
            Icon.sprite = isRefreshing ? BusyIcon : RefreshIcon;
        }
    }
}
