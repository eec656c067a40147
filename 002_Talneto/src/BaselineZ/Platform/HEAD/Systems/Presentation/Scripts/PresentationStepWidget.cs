using DG.Tweening;
using Talneto.BaselineZ.Platform.Core.Services;
using Talneto.BaselineZ.Platform.Unity.Presentation.Scripts;
using Talneto.BaselineZ.Platform.Unity.Presentation.Scripts.Service;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Talneto.BaselineZ.Platform.HEAD.Systems.Presentation.Scripts
{
    /// <summary>
    /// A step in the presenter's panel: its number and title, and buttons that select it, take the
    /// room as it is now into it and delete it. It goes when its step is deleted.
    /// </summary>
    public class PresentationStepWidget : MonoBehaviour
    {
        [Header("UI References")]
        public TMP_Text TitleText;
        public GameObject SelectionOutline;
        public Button SelectButton;
        public Button UpdateButton;
        public Button DeleteButton;

        [Header("Settings")]
        public float AnimDuration = 0.3f;

        private IPresentationSetupService m_presentationService;
        private PresentationRoomState m_roomState;

        public bool IsSelected
        {
            set => SelectionOutline.SetActive(value);
        }

        private void Awake()
        {
            m_presentationService = ServiceContainer.Instance.GetService<IPresentationSetupService>();
            m_presentationService.StepSelected += OnStepSelected;
            m_presentationService.StepUpdated += OnStepChanged;
            m_presentationService.StepDeleted += OnStepDeleted;
            SelectButton.onClick.AddListener(() => m_presentationService.LoadRoomState(m_roomState));
            UpdateButton.onClick.AddListener(() => m_presentationService.UpdateRoomState(m_roomState));
            DeleteButton.onClick.AddListener(() => m_presentationService.DeleteRoomState(m_roomState));
        }

        private void OnDestroy()
        {
            m_presentationService.StepSelected -= OnStepSelected;
            m_presentationService.StepUpdated -= OnStepChanged;
            m_presentationService.StepDeleted -= OnStepDeleted;
        }

        public void SetRoomState(PresentationRoomState roomState)
        {
            // A widget made under an inactive panel has not had its Awake yet.
            m_presentationService ??= ServiceContainer.Instance.GetService<IPresentationSetupService>();
            m_roomState = roomState;
            IsSelected = roomState == m_presentationService.SelectedRoomState;
            SetTitle();
        }

        /// <summary>
        /// Grows the widget in from nothing.
        /// </summary>
        public void AnimateWidget()
        {
            transform.DOScale(1f, AnimDuration).From(0f);
        }

        private void OnStepSelected(PresentationRoomState roomState)
        {
            IsSelected = roomState == m_roomState;
        }

        /// <summary>
        /// Any change renumbers the steps, so every widget's title is written again.
        /// </summary>
        private void OnStepChanged(PresentationRoomState roomState)
        {
            SetTitle();
        }

        private void OnStepDeleted(PresentationRoomState roomState)
        {
            if (roomState == m_roomState)
            {
                Destroy(gameObject);
                return;
            }

            SetTitle();
        }

        private void SetTitle()
        {
            TitleText.text = $"{m_roomState.StepNumber_MultilevelFormat} - {(string.IsNullOrEmpty(m_roomState.StepTitle) ? "Step" : m_roomState.StepTitle)}";
        }
    }
}
