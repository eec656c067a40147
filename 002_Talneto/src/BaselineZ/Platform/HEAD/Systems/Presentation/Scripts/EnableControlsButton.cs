/*
 * Toggle button bound to the presentation service's DoEnableControls flag, showing an outline and
 * a check icon while the flag is on. The flag is set through one setter from three places: the
 * service's current value in Awake, a click that inverts it, and a features update that sets it to
 * whether AllowAnchorGesture is among the flags. Subscriptions made in Awake are undone in
 * OnDestroy, so they last for the component's whole lifetime, not just while it is enabled.
 */
using Talneto.BaselineZ.Platform.Core.Cloud.Projects.RoomPresentation;
using Talneto.BaselineZ.Platform.Core.Services;
using Talneto.BaselineZ.Platform.Unity.Presentation.Scripts.Service;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Talneto.BaselineZ.Platform.HEAD.Systems.Presentation.Scripts
{
    [RequireComponent(typeof(Button))]
    public class EnableControlsButton : MonoBehaviour
    {
        [Header("UI References")]
        public GameObject selectionOutline;
        public GameObject CheckIcon;
        public TMP_Text text;
        
        private IPresentationSetupService m_presentationService;

        [HideInInspector]
        public Button EnableButton;

        private void Awake()
        {
            EnableButton = GetComponent<Button>();

            m_presentationService = ServiceContainer.Instance.GetService<IPresentationSetupService>();
            m_presentationService.OnFeaturesUpdated += OnFeaturesUpdated;
            EnableButton.onClick.AddListener(ToggleControlsEnabled);
            SetEnableControlsOnEnd(m_presentationService.DoEnableControls);
        }

        private void OnDestroy()
        {
            m_presentationService.OnFeaturesUpdated -= OnFeaturesUpdated;
            EnableButton.onClick.RemoveListener(ToggleControlsEnabled);
        }

        private void OnFeaturesUpdated(PresentationFeatures features)
        {
            SetEnableControlsOnEnd(features.HasFlag(PresentationFeatures.AllowAnchorGesture));
        }
        
        private void ToggleControlsEnabled()
        {
            SetEnableControlsOnEnd(m_presentationService.DoEnableControls == false);
        }

        /// <summary>
        /// Writes the service flag and both visuals in one step, so the outline and check icon
        /// always match the value the service holds.
        /// </summary>
        private void SetEnableControlsOnEnd(bool state)
        {
            m_presentationService.DoEnableControls = state;
            selectionOutline.SetActive(state);
            CheckIcon.SetActive(state);
        }
    }
}
