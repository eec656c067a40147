/*
 * The panel shows or hides itself whenever a step is selected or updated and whenever it is
 * enabled, based on the selected room state. When it shows, it copies that step's number and title
 * into its texts.
 */
using Talneto.BaselineZ.Platform.Core.Services;
using Talneto.BaselineZ.Platform.Unity.Presentation.Scripts;
using Talneto.BaselineZ.Platform.Unity.Presentation.Scripts.Service;
using TMPro;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.HEAD.Systems.Presentation.Scripts
{
    /// <summary>
    /// A spectator's panel of the selected step: its number and title. It shows only for the
    /// steps of its kind, chapters or the steps in them.
    /// </summary>
    public abstract class StepPanelBase : MonoBehaviour
    {
        [Header("UI References")]
        public TMP_Text NumberText;
        public TMP_Text TitleText;

        [Header("Settings")]
        [SerializeField] private bool m_showsChapters;

        protected IPresentationSetupService m_presentationService;

        protected virtual void Awake()
        {
            m_presentationService = ServiceContainer.Instance.GetService<IPresentationSetupService>();
            // Subscribing in Awake rather than OnEnable keeps these handlers running while the
            // panel is inactive, so a matching selection can switch it back on.
            m_presentationService.StepSelected += OnStepChanged;
            m_presentationService.StepUpdated += OnStepChanged;
        }

        protected virtual void OnDestroy()
        {
            m_presentationService.StepSelected -= OnStepChanged;
            m_presentationService.StepUpdated -= OnStepChanged;
        }

        protected virtual void OnEnable()
        {
            // A panel that is shown again shows the current selection, not the one it last saw.
            ValidateStep();
        }

        private void OnStepChanged(PresentationRoomState roomState)
        {
            ValidateStep();
        }

        protected virtual void ValidateStep()
        {
            var roomState = m_presentationService.SelectedRoomState;
            // A selected chapter hides a panel whose m_showsChapters is false, and so does no
            // selection at all.
            gameObject.SetActive(roomState != null && roomState.IsChapter == m_showsChapters);
            if (roomState == null)
            {
                // The texts are still written for a hidden panel whose step is of the other kind;
                // only a missing step skips them.
                return;
            }

            NumberText.text = roomState.StepNumber_MultilevelFormat;
            TitleText.text = roomState.StepTitle;
        }
    }
}
