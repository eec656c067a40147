/*
 * Shows a publish toggle's label, outline and check icon for the presentation's published flag.
 * Awake reads the service's current flag and then follows its PublishPresentationChanged event.
 * The parameterless SetPublishState flips only the local display, and SetBusyState swaps the label
 * until the next SetPublishState call replaces it.
 */
using Talneto.BaselineZ.Platform.Core.Services;
using Talneto.BaselineZ.Platform.Unity.Presentation.Scripts.Service;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Talneto.BaselineZ.Platform.HEAD.Systems.Presentation.Scripts
{
    [RequireComponent(typeof(Button))]
    public class PresentationPublishButton : MonoBehaviour
    {
        /// <summary>
        /// Mirrors the last state applied to the visuals, not a value read back from the service.
        /// </summary>
        public bool isPublished { get; private set; }

        [Header("Settings")]
        public string NotPublishedText = "Publish";
        public string PublishedText = "Published";
        public string WhileBusyText = "Busy...";

        [Header("UI References")]
        public GameObject selectionOutline;
        public GameObject CheckIcon;
        public TMP_Text text;
        [HideInInspector]
        public Button button;

        private IPresentationSetupService m_presentationService;

        private void Awake()
        {
            m_presentationService = ServiceContainer.Instance.GetService<IPresentationSetupService>();

            // The initial state is applied before subscribing, so the visuals are correct even if
            // the event never fires.
            SetPublishState(m_presentationService.IsPresentationPublished);
            m_presentationService.PublishPresentationChanged += SetPublishState;
            button = GetComponent<Button>();
        }
        private void OnDestroy()
        {
            m_presentationService.PublishPresentationChanged -= SetPublishState;
        }

        public void SetPublishState()
            => SetPublishState(!isPublished);
        private void SetPublishState(bool state)
        {
            selectionOutline.SetActive(state);
            CheckIcon.SetActive(state);
            text.text = state ? PublishedText : NotPublishedText;
            isPublished = state;
        }

        public void SetBusyState()
        {
            text.text = WhileBusyText;
        }
    }
}
