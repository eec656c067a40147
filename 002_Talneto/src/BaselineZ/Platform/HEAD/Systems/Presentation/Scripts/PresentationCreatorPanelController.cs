/*
 * Runs the presenter's step editor: a horizontal strip of step widgets with navigation, add,
 * clear, publish and close controls. Service events are subscribed in Awake, so the widget strip
 * follows initialization and clearing even while the panel is disabled. Button listeners live only
 * between OnEnable and OnDisable. Selection changes resize the text area for chapters and normal
 * steps, update the visibility of the navigation buttons and scroll the strip to the selected
 * widget. m_widgetsInitialized gates the selection handling so it never scrolls to children that
 * have not been built yet.
 */
using Assets.Talneto.BaselineZHead.Systems.UIControls.Buttons;
using Talneto.BaselineZ.Platform.Core.Services;
using Talneto.BaselineZ.Platform.Unity.Presentation.Scripts;
using Talneto.BaselineZ.Platform.Unity.Presentation.Scripts.Service;
using DG.Tweening;
using NaughtyAttributes;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Talneto.BaselineZ.Platform.HEAD.Systems.Presentation.Scripts
{
    public class PresentationCreatorPanelController : MonoBehaviour
    {
        [Header("Steps Area")]
        public Transform StepsParent;
        public Button AddStepButton;
        public Button SelectFirstStepButton;
        public Button SelectPreviousStepButton;
        public Button SelectNextStepButton;
        public Button SelectLastStepButton;
        public ScrollRect StepsScrollRect;

        [Header("Text Area")]
        public RectTransform CanvasRect;
        public GameObject TextArea_Normal;
        public GameObject TextArea_Chapter;
        /// <summary>
        /// Canvas heights applied by SetTextArea, depending on whether the selected state is a
        /// chapter.
        /// </summary>
        public float NormalCanvasHeight;
        public float ChapterCanvasHeight;
        [Space]
        public float MoveToSelectionPadding = 40;
        public float AnimDuration = .5f;
        public Ease AnimEase = Ease.OutQuint;

        [Header("SidePanel")]
        public Button CloseButton;
        public PresentationPublishButton PublishButton;
        public HoldButton ClearStepsButton;

        [Header("Prefab References")]
        public PresentationStepWidget StepWidget;

        private PresentationRoomState selectedRoomState => m_presentationService.SelectedRoomState;

        private IPresentationSetupService m_presentationService;
        /// <summary>
        /// True only between InitializeWidgets and OnRoomStatesCleared. OnStepSelected does nothing
        /// while it is false.
        /// </summary>
        private bool m_widgetsInitialized;

        private void Awake()
        {
            m_presentationService = ServiceContainer.Instance.GetService<IPresentationSetupService>();
            m_presentationService.RoomStatesInitialized += InitializeWidgets;
            m_presentationService.RoomStatesCleared += OnRoomStatesCleared;
            m_presentationService.StepSelected += OnStepSelected;
            m_presentationService.StepAdded += OnStepAdded;
            m_presentationService.StepDeleted += OnStepDeleted;
            m_presentationService.StepUpdated += OnStepUpdated;

            // Covers the case where the service finished initializing before this component woke,
            // so the event above has already fired.
            if (m_presentationService.IsRoomStatesInitialized)
                InitializeWidgets();
        }
        private void OnDestroy()
        {
            m_presentationService.RoomStatesInitialized -= InitializeWidgets;
            m_presentationService.RoomStatesCleared -= OnRoomStatesCleared;
            m_presentationService.StepSelected -= OnStepSelected;
            m_presentationService.StepAdded -= OnStepAdded;
            m_presentationService.StepDeleted -= OnStepDeleted;
            m_presentationService.StepUpdated -= OnStepUpdated;
        }

        private void OnEnable()
        {
            AddStepButton.onClick.AddListener(AddNewStep);
            SelectFirstStepButton.onClick.AddListener(SelectFirstStep);
            SelectPreviousStepButton.onClick.AddListener(SelectPreviousStep);
            SelectNextStepButton.onClick.AddListener(SelectNextStep);
            SelectLastStepButton.onClick.AddListener(SelectLastStep);

            CloseButton.onClick.AddListener(CloseClicked);
            PublishButton.button.onClick.AddListener(TogglePublish);
            ClearStepsButton.OnHoldComplete += ClearSteps;

            // Re-syncs the text area, navigation buttons and scroll position with the current
            // selection each time the panel is shown.
            OnStepSelected(m_presentationService.SelectedRoomState);
        }
        private void OnDisable()
        {
            AddStepButton.onClick.RemoveAllListeners();
            SelectFirstStepButton.onClick.RemoveAllListeners();
            SelectPreviousStepButton.onClick.RemoveAllListeners();
            SelectNextStepButton.onClick.RemoveAllListeners();
            SelectLastStepButton.onClick.RemoveAllListeners();

            CloseButton.onClick.RemoveAllListeners();
            PublishButton.button.onClick.RemoveAllListeners();
            ClearStepsButton.OnHoldComplete -= ClearSteps;
        }

        private void InitializeWidgets()
        {
            DestroyAllWidgets();
            LoadSavedSteps();
            SetNavigationButtons();
            m_widgetsInitialized = true;
        }
        private void OnRoomStatesCleared()
        {
            DestroyAllWidgets();
            SetNavigationButtons();
            m_widgetsInitialized = false;
        }
        private void OnStepSelected(PresentationRoomState roomState)
        {
            if (!m_widgetsInitialized)
                return;

            SetTextArea();
            SetNavigationButtons();
            GoToSelection(roomState);
        }
        /// <summary>
        /// The first and last steps snap the strip fully left or right. Any other step scrolls to
        /// the child at StepIndex, which assumes each widget's sibling index equals its step index.
        /// With a single step, index 0 is also the last index, so the strip goes right.
        /// </summary>
        private void GoToSelection(PresentationRoomState roomState)
        {
            if (roomState == null)
                return;

            if (roomState.StepIndex == m_presentationService.RoomStates.Count - 1)
            {
                StepsScrollRect.GoToRight(AnimDuration, AnimEase);
                return;
            }
            if (roomState.StepIndex == 0)
            {
                StepsScrollRect.GoToLeft(AnimDuration, AnimEase);
                return;
            }

            var selectedRect = StepsParent.GetChild(roomState.StepIndex).GetComponent<RectTransform>();
            StepsScrollRect.GoToSelection(selectedRect, MoveToSelectionPadding, AnimDuration, AnimEase);
        }
        private void OnStepAdded(PresentationRoomState roomState)
        {
            SetNavigationButtons();
        }
        private void OnStepDeleted(PresentationRoomState roomState)
        {
            SetNavigationButtons();
        }
        private void OnStepUpdated(PresentationRoomState roomState)
        {
            SetTextArea();
        }

        private void SetTextArea()
        {
            if (selectedRoomState == null)
                return;

            // Only the height changes; the current width is kept.
            CanvasRect.sizeDelta = selectedRoomState.IsChapter ? new Vector2(CanvasRect.sizeDelta.x, ChapterCanvasHeight) : new Vector2(CanvasRect.sizeDelta.x, NormalCanvasHeight);
            TextArea_Normal.SetActive(!selectedRoomState.IsChapter);
            TextArea_Chapter.SetActive(selectedRoomState.IsChapter);
        }

        private void LoadSavedSteps()
        {
            foreach (var data in m_presentationService.RoomStates)
            {
                LoadStep(data);
            }
        }
        private void LoadStep(PresentationRoomState roomState)
        {
            AddStep(roomState);
        }

        /// <summary>
        /// The new widget is first created as the last child and then moved to childCount - 2,
        /// placing it just before the child that was last. For example, with three children the new
        /// one becomes the fourth, and index 2 puts it before the former third child, which stays
        /// at the end.
        /// </summary>
        private PresentationStepWidget AddStep(PresentationRoomState roomState)
        {
            var step = Instantiate(StepWidget, StepsParent);
            step.transform.SetSiblingIndex(StepsParent.childCount - 2);
            step.SetRoomState(roomState);

            return step;
        }

        /// <summary>
        /// Because the method is async void, it continues after the service finishes creating the
        /// state and nothing awaits it. The forced layout rebuild updates the content width to
        /// include the new widget before scrolling right, otherwise the scroll would stop short of
        /// it.
        /// </summary>
        private async void AddNewStep()
        {
            var newState = await m_presentationService.CreateNewRoomState();

            var step = AddStep(newState);
            step.IsSelected = true;

            step.AnimateWidget();

            LayoutRebuilder.ForceRebuildLayoutImmediate(StepsParent.GetComponent<RectTransform>());
            StepsScrollRect.GoToRight(AnimDuration, AnimEase);
        }
        /// <summary>
        /// Unity's Destroy takes effect at the end of the frame, so the destroyed widgets remain
        /// children until then.
        /// </summary>
        private void DestroyAllWidgets()
        {
            var stepWidgets = StepsParent.GetComponentsInChildren<PresentationStepWidget>();
            foreach (var step in stepWidgets)
                Destroy(step.gameObject);
        }

        /// <summary>
        /// Also exposed as an inspector button, and bound to the hold-to-clear button while the
        /// panel is enabled.
        /// </summary>
        [Button()]
        public void ClearSteps()
        {
            DestroyAllWidgets();
            m_presentationService.DeleteAllSavedRoomStates();
        }
        private void CloseClicked()
        {
            m_presentationService.SelectedPresentationRole = PresentationRole.None;
        }
        private void TogglePublish()
        {
            PublishButton.SetBusyState();
            m_presentationService.SetPublishState();
        }

        /// <summary>
        /// The first and last buttons use LoadRoomState and scroll themselves, while previous and
        /// next go through LoadRoomStateFromClick and rely on the StepSelected handler to scroll.
        /// </summary>
        private void SelectFirstStep()
        {
            m_presentationService.LoadRoomState(0);
            StepsScrollRect.GoToLeft(.5f, Ease.OutQuint);
        }
        private void SelectPreviousStep()
        {
            m_presentationService.LoadRoomStateFromClick(m_presentationService.SelectedStepIndex - 1);
        }
        private void SelectNextStep()
        {
            m_presentationService.LoadRoomStateFromClick(m_presentationService.SelectedStepIndex + 1);
        }
        private void SelectLastStep()
        {
            m_presentationService.LoadRoomState(m_presentationService.RoomStates.Count - 1);
            StepsScrollRect.GoToRight(.5f, Ease.OutQuint);
        }

        /// <summary>
        /// Previous is shown after the first step and Next before the last one. First and Last also
        /// need more than four steps. For example, with five steps and index 0, Next and Last show
        /// while Previous and First stay hidden. With four steps, First and Last never show.
        /// </summary>
        protected virtual void SetNavigationButtons()
        {
            SelectPreviousStepButton.gameObject.SetActive(m_presentationService.SelectedStepIndex > 0);
            SelectNextStepButton.gameObject.SetActive(m_presentationService.SelectedStepIndex != m_presentationService.RoomStates.Count - 1);
            SelectFirstStepButton.gameObject.SetActive(m_presentationService.SelectedStepIndex > 0 && m_presentationService.RoomStates.Count > 4);
            SelectLastStepButton.gameObject.SetActive(m_presentationService.SelectedStepIndex != m_presentationService.RoomStates.Count - 1 && m_presentationService.RoomStates.Count > 4);
        }

        private void SetScrollRectToStart()
            => StepsScrollRect.content.anchoredPosition = Vector2.zero;
        /// <summary>
        /// When the content is narrower than the viewport, the offset is negative and the position
        /// is left unchanged.
        /// </summary>
        private void SetScrollRectToEnd()
        {
            float scrollRectWidth = StepsScrollRect.GetComponent<RectTransform>().rect.width;
            float contentWidth = StepsScrollRect.content.rect.width;

            float offsetPosition = contentWidth - scrollRectWidth;
            if (offsetPosition < 0)
                return;

            StepsScrollRect.content.anchoredPosition = new Vector2(-offsetPosition, 0);
        }
    }
}
