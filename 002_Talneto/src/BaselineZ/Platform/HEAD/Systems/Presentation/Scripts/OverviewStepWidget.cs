/*
 * Drives one entry of the presentation overview list, showing a single room state as either a step
 * button or a chapter button. Awake resolves the setup service and runtime settings, and OnEnable
 * subscribes to the service's step events and to button clicks. Each event re-runs ValidateStep,
 * which copies chapter, completion and title data from the assigned RoomState into the properties.
 * It then sets the Selected, Normal or Disabled look by comparing RoomState with the service's
 * selected state. The property setters keep the serialized fields, both buttons and the RoomState
 * in step, and OnValidate pushes inspector edits through the same setters.
 */
using Talneto.BaselineZ.Platform.Core.Services;
using Talneto.BaselineZ.Platform.HEAD.Utils.Extensions;
using Talneto.BaselineZ.Platform.Unity.Presentation.Scripts;
using Talneto.BaselineZ.Platform.Unity.Presentation.Scripts.Service;
using Talneto.BaselineZ.Platform.Unity.Settings;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.UI;

namespace Talneto.BaselineZ.Platform.HEAD.Systems.Presentation.Scripts
{
    public class OverviewStepWidget : MonoBehaviour
    {
        [Header("Settings")]
        [SerializeField] private OverviewButtonState m_buttonState;
        [SerializeField] private string m_stepTitle;

        [SerializeField] private bool m_isChapter;
        [SerializeField] private bool m_stepCompleted;

        [ShowIf("m_isChapter")]
        [SerializeField] private bool m_isCollapsed;

        [Header("UI References")]
        public OverviewStepButton StepButton;
        public OverviewChapterButton ChapterButton;

        [Header("Info")]
        public PresentationRoomState RoomState;

        private IPresentationSetupService m_presentationService;
        private RuntimeVariableSettings m_settings;

        /// <summary>
        /// Storing the value and calling SetButtonState applies the look to both buttons, so the
        /// hidden button matches when IsChapter switches.
        /// </summary>
        public OverviewButtonState ButtonState
        {
            get => m_buttonState;
            set
            {
                m_buttonState = value;
                SetButtonState();
            }
        }
        /// <summary>
        /// Only one of the two buttons is visible at a time: a chapter shows ChapterButton and a
        /// normal step shows StepButton.
        /// </summary>
        public bool IsChapter
        {
            get => m_isChapter;
            set
            {
                m_isChapter = value;
                StepButton.gameObject.SetActive(!value);
                ChapterButton.gameObject.SetActive(value);
            }
        }
        /// <summary>
        /// The title is written to both buttons so that switching IsChapter never shows a stale
        /// title.
        /// </summary>
        public string StepTitle
        {
            get => m_stepTitle;
            set
            {
                m_stepTitle = value;
                StepButton.TitleText.text = value;
                ChapterButton.TitleText.text = value;
            }
        }
        /// <summary>
        /// With no RoomState assigned the setter returns early, so the field and both checkmarks
        /// keep their old values. Otherwise the value is also written back into
        /// RoomState.IsCompleted.
        /// </summary>
        public bool StepCompleted
        {
            get => m_stepCompleted;
            set
            {
                if (RoomState == null)
                    return;

                m_stepCompleted = value;
                RoomState.IsCompleted = value;
                StepButton.CheckmarkIcon.gameObject.SetActive(value);
                ChapterButton.CheckmarkIcon.gameObject.SetActive(value);
            }
        }
        /// <summary>
        /// Besides flipping the chapter's toggle graphic, the setter tells the nearest parent
        /// OverviewPanel, if there is one, to collapse or expand the entries under this chapter's
        /// transform.
        /// </summary>
        public bool IsCollapsed
        {
            get => m_isCollapsed;
            set
            {
                m_isCollapsed = value;
                ChapterButton.SetCollapseToggle(value);
                GetComponentInParent<OverviewPanel>()?.CollapseChapter(transform, value);
            }
        }

        /// <summary>
        /// Reapplies every serialized value through its setter so inspector edits show up on the
        /// buttons at once. StepCompleted is ignored here until a RoomState has been assigned.
        /// </summary>
        private void OnValidate()
        {
            ButtonState = m_buttonState;
            IsChapter = m_isChapter;
            StepCompleted = m_stepCompleted;
            StepTitle = m_stepTitle;
            IsCollapsed = m_isCollapsed;
        }

        private void Awake()
        {
            m_presentationService = ServiceContainer.Instance.GetService<IPresentationSetupService>();
            m_settings = ServiceContainer.Instance.GetService<RuntimeVariableSettings>();
        }

        /// <summary>
        /// This relies on Awake having already resolved m_presentationService. ValidateStep runs at
        /// the end so a widget that is re-enabled catches up on changes it missed while disabled.
        /// </summary>
        private void OnEnable()
        {
            m_presentationService.StepSelected += OnStepSelected;
            m_presentationService.StepUpdated += OnStepUpdated;

            StepButton.SelectButton.onClick.AddListener(LoadRoomState);
            ChapterButton.SelectButton.onClick.AddListener(LoadRoomState);
            ChapterButton.collapseButton.onClick.AddListener(ToggleCollapse);

            ValidateStep();
        }

        /// <summary>
        /// RemoveAllListeners also clears any other listeners that other code placed on these
        /// buttons, not only the ones added in OnEnable.
        /// </summary>
        private void OnDisable()
        {
            if(m_presentationService != null)
            {
                m_presentationService.StepSelected -= OnStepSelected;
                m_presentationService.StepUpdated -= OnStepUpdated;
            }

            StepButton.SelectButton.onClick.RemoveAllListeners();
            ChapterButton.SelectButton.onClick.RemoveAllListeners();
            ChapterButton.collapseButton.onClick.RemoveAllListeners();
        }

        public void SetRoomState(PresentationRoomState roomState)
        {
            RoomState = roomState;
        }

        private void OnStepSelected(PresentationRoomState roomState)
        {
            ValidateStep();
        }
        private void OnStepUpdated(PresentationRoomState roomState)
        {
            ValidateStep();
        }

        /// <summary>
        /// Does nothing until both a RoomState and the service are present. The title is built as
        /// the multilevel step number plus " - " and then the state's own title, or "Chapter" or
        /// "Step" when that title is empty. For example, "2.1" with an empty chapter title gives
        /// "2.1 - Chapter".
        /// </summary>
        private void ValidateStep()
        {
            if (RoomState == null || m_presentationService == null)
                return;

            IsChapter = RoomState.IsChapter;
            StepCompleted = RoomState.IsCompleted;

            StepTitle = RoomState.StepNumber_MultilevelFormat + " - ";

            if (string.IsNullOrEmpty(RoomState.StepTitle))
                StepTitle += IsChapter ? "Chapter" : "Step";
            else
                StepTitle += RoomState.StepTitle;

            StepButton.gameObject.SetActive(!RoomState.IsChapter);
            ChapterButton.gameObject.SetActive(RoomState.IsChapter);

            SetSelection();
        }
        /// <summary>
        /// The check compares references, so only the widget holding the exact instance the service
        /// has selected becomes Selected. Every other widget goes through DeselectStep.
        /// </summary>
        private void SetSelection()
        {
            if (m_presentationService?.SelectedRoomState == RoomState)
            {
                SelectStep();
                return;
            }

            DeselectStep();
        }

        public void SelectStep()
        {
            ButtonState = OverviewButtonState.Selected;
        }
        /// <summary>
        /// A widget that was Selected counts as completed once it loses the selection. It then
        /// becomes Normal if it is completed or if DisableFutureSteps is off, and Disabled
        /// otherwise. For example, an unvisited step with DisableFutureSteps on is Disabled.
        /// </summary>
        public void DeselectStep()
        {
            if (ButtonState == OverviewButtonState.Selected)
                StepCompleted = true;

            ButtonState = StepCompleted || !m_settings.DisableFutureSteps ? OverviewButtonState.Normal : OverviewButtonState.Disabled;
        }

        private void LoadRoomState()
        {
            m_presentationService.LoadRoomState(RoomState);
        }

        /// <summary>
        /// Toggles through the IsCollapsed setter so the button graphic and the parent panel both
        /// update.
        /// </summary>
        private void ToggleCollapse()
            => IsCollapsed = !m_isCollapsed;


        /// <summary>
        /// Both buttons always get the matching state, whichever one is visible. Enum values other
        /// than these three leave the visuals unchanged.
        /// </summary>
        private void SetButtonState()
        {
            switch (m_buttonState)
            {
                case OverviewButtonState.Normal:
                    StepButton.SetStepState(StepButton.NormalState);
                    ChapterButton.SetStepState(ChapterButton.NormalState);
                    break;
                case OverviewButtonState.Selected:
                    StepButton.SetStepState(StepButton.SelectedState);
                    ChapterButton.SetStepState(ChapterButton.SelectedState);
                    break;
                case OverviewButtonState.Disabled:
                    StepButton.SetStepState(StepButton.DisabledState);
                    ChapterButton.SetStepState(ChapterButton.DisabledState);
                    break;
            }
        }
    }
}
