/*
 * Builds and drives the scrollable overview list of presentation steps, with one widget
 * instantiated per service room state, in list order. The list is rebuilt when room states are
 * initialised or the role becomes spectator, and cleared when they are cleared. OverviewIsOpen is
 * toggled by the user. Whenever the panel is shown or a step is selected, the layout is rebuilt
 * and the scroll view animates to the selected step. Both scroll targeting and chapter collapsing
 * rely on child order matching room state order.
 */
using Talneto.BaselineZ.Geology.Unity.Runtime.Scripts.UIControl;
using Talneto.BaselineZ.Platform.Core.Services;
using Talneto.BaselineZ.Platform.Unity.Presentation.Scripts;
using Talneto.BaselineZ.Platform.Unity.Presentation.Scripts.Service;
using DG.Tweening;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.UI;

namespace Talneto.BaselineZ.Platform.HEAD.Systems.Presentation.Scripts
{
    public class OverviewPanel : MonoBehaviour
    {
        [Header("Prefab References")]
        public OverviewStepWidget OverviewStepWidget;

        [Header("UI References")]
        public Transform StepsParent;
        public GameObject Panel;
        public ScrollRect StepsScrollRect;

        [Header("Settings")]
        public float MoveToSelectionPadding = 30;
        public float AnimDuration = 0.5f;
        public Ease AnimEase = Ease.OutQuint;

        public bool OverviewIsOpen { get; private set; }

        private IPresentationSetupService m_presentationService;

        private void Awake()
        {
            m_presentationService = ServiceContainer.Instance.GetService<IPresentationSetupService>();
            m_presentationService.RoomStatesInitialized += InitializeWidgets;
            m_presentationService.RoomStatesCleared += OnRoomStatesCleared;
            
            m_presentationService.PresentationRoleChanged += OnRoleChange;
            m_presentationService.StepSelected += SetPanel;

            // Room states may already be ready before this component wakes, in which case their
            // event has already fired and the widgets are built now.
            if (m_presentationService.IsRoomStatesInitialized)
            {
                InitializeWidgets();
            }
        }

        private void OnDestroy()
        {
            m_presentationService.RoomStatesInitialized -= InitializeWidgets;
            m_presentationService.RoomStatesCleared -= OnRoomStatesCleared;
            
            m_presentationService.PresentationRoleChanged -= OnRoleChange;
            m_presentationService.StepSelected -= SetPanel;
        }

        private void OnEnable()
        {
            SetPanel(m_presentationService.SelectedRoomState);
        }

        public void ToggleOverviewPanel()
        {
            OverviewIsOpen = !OverviewIsOpen;
            
            SetPanel(m_presentationService.SelectedRoomState);
        }

        /// <summary>
        /// With no selected room state, visibility is left untouched, so a toggle then only flips
        /// OverviewIsOpen.
        /// </summary>
        private void SetPanel(PresentationRoomState roomstate)
        {
            if (roomstate == null)
            {
                return;
            }
            
            Panel.SetActive(OverviewIsOpen);
            
            if (OverviewIsOpen)
            {
                // The layout is rebuilt at once so that child positions are current before the
                // scroll target is measured.
                LayoutRebuilder.ForceRebuildLayoutImmediate(StepsParent.GetComponent<RectTransform>());
                GoToSelection(roomstate);
            }
        }

        private void GoToSelection(PresentationRoomState roomState)
        {
            if (roomState == null)
            {
                return;
            }

            // Example with 5 room states: index 4 scrolls to the bottom, index 0 to the top, and
            // index 2 scrolls to child 2 with the padding. With a single step, index 0 is also the
            // last one and takes the bottom branch.
            if (roomState.StepIndex == m_presentationService.RoomStates.Count - 1)
            {
                StepsScrollRect.GoToBottom(AnimDuration, AnimEase);
            }
            else if (roomState.StepIndex == 0)
            {
                StepsScrollRect.GoToTop(AnimDuration, AnimEase);
            }
            else
            {
                var selection = StepsParent.GetChild(roomState.StepIndex).GetComponent<RectTransform>();
                StepsScrollRect.GoToSelection(selection, MoveToSelectionPadding, AnimDuration, AnimEase);
            }
        }

        /// <summary>
        /// Any role change closes the overview, and spectators also get a freshly built widget
        /// list.
        /// </summary>
        private void OnRoleChange(PresentationRole role)
        {
            OverviewIsOpen = false;
            SetPanel(m_presentationService.SelectedRoomState);
            
            if (m_presentationService.IsSpectator)
            {
                InitializeWidgets();
            }
        }

        private void InitializeWidgets()
        {
            DestroyAllWidgets();
            LoadSavedSteps();
        }

        private void OnRoomStatesCleared()
        {
            DestroyAllWidgets();
        }

        private void LoadSavedSteps()
        {
            foreach (var step in m_presentationService.RoomStates)
            {
                AddStep(step);
            }
        }

        private void AddStep(PresentationRoomState roomState)
        {
            OverviewStepWidget overviewStepWidget = Instantiate(OverviewStepWidget, StepsParent);
            // The new widget is placed as the last sibling, which keeps widgets in room state
            // order.
            overviewStepWidget.transform.SetSiblingIndex(StepsParent.childCount - 1);
            overviewStepWidget.SetRoomState(roomState);
        }

        /// <summary>
        /// Walks the siblings after the chapter row, stopping at the next chapter or the end of the
        /// list, and hides or shows each one. Example: with rows chapter, step, step, chapter,
        /// collapsing the first chapter hides the two steps and stops at the second chapter.
        /// </summary>
        public void CollapseChapter(Transform chapterObject, bool isCollapsed)
        {
            int index = chapterObject.GetSiblingIndex() + 1;

            while (index < StepsParent.childCount)
            {
                var child = StepsParent.GetChild(index).GetComponent<OverviewStepWidget>();
                
                if (child.IsChapter)
                    break;

                child.gameObject.SetActive(!isCollapsed);

                index++;
            }
        }

        private void DestroyAllWidgets()
        {
            // Passing true includes inactive widgets, such as those hidden under a collapsed
            // chapter.
            foreach (OverviewStepWidget stepWidget in StepsParent.GetComponentsInChildren<OverviewStepWidget>(true))
            {
                Destroy(stepWidget.gameObject);
            }
        }

        [Button]
        public void ResetCompletedSteps()
        {
            foreach (Transform step in StepsParent)
            {
                var overviewStepWidget = step.GetComponent<OverviewStepWidget>();

                if (overviewStepWidget != null)
                {
                    overviewStepWidget.RoomState.IsCompleted = false;
                    overviewStepWidget.StepCompleted = false;
                }
            }
        }
    }
}
