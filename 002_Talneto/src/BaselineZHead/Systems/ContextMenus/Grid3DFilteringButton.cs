/*
 * Toggle that opens and closes a 3D grid filtering panel with DOTween animations, and shows as on
 * while the grid's filter is active. On each target set it shows the parent only when the grid has
 * a discrete property, hands the grid view model and its connection to the filtering menu, and
 * subscribes to the grid's changes. A click kills any running animation, then plays the open or
 * close sequence from AnimationSettings and flips m_isPanelOpen.
 */
using System.ComponentModel;
using System.Linq;
using Talneto.BaselineZ.Geology.Core.Objects;
using Talneto.BaselineZ.Geology.Unity.Application;
using Talneto.BaselineZ.Geology.Unity.Viewer.Connections;
using Talneto.BaselineZ.Geology.Unity.Viewer.ViewModels;
using Talneto.BaselineZ.Platform.Unity.Controllers;
using Talneto.BaselineZ.Platform.Unity.Selection;
using DG.Tweening;
using UnityEngine;
using Zenject;

namespace Talneto.BaselineZHead.Systems.ContextMenus
{
    /// <summary>
    /// Manages everything related to the toggling of menu buttons.
    /// </summary>
    public class Grid3DFilteringButton : ContextMenuToggleBase<ContextMenuHead_Grid3D>
    {
        #region Serialized Fields

        [SerializeField] private Grid3DFilteringMenu m_filteringMenu;

        [SerializeField] private CanvasGroup m_canvasGroup;

        [SerializeField] protected GameObject m_parent;

        #endregion

        #region Private Fields

        private AnimationSettings m_animationSettings;
        private Sequence m_openCloseSequence;

        /// <summary>
        /// Holds the panel's intended state; it flips when an animation starts, not when it
        /// finishes.
        /// </summary>
        private bool m_isPanelOpen;

        #endregion

        #region Zenject

        [Inject]
        private void Construct(AnimationSettings animationSettings)
        {
            m_animationSettings = animationSettings;
        }

        #endregion

        protected override void Awake()
        {
            base.Awake();

            // The panel starts hidden and fully transparent, so the first open animation starts
            // from nothing.
            m_canvasGroup.gameObject.SetActive(false);
            m_canvasGroup.alpha = 0f;
        }

        protected override void OnDestroy()
        {
            // Removes the subscription added by the last OnTargetSet.
            m_contextMenu.GridViewModel.PropertyChanged -= OnPropertyChanged;
        }

        protected override void OnClicked()
        {
            // Killing the previous sequence stops an open and a close animation from running
            // together on quick clicks.
            m_openCloseSequence?.Kill();

            if (m_isPanelOpen)
            {
                m_openCloseSequence = m_animationSettings.ClosePanelAnimation(m_filteringMenu.transform, m_canvasGroup);
                m_isPanelOpen = false;
            }
            else
            {
                m_openCloseSequence = m_animationSettings.OpenPanelAnimation(m_filteringMenu.transform, m_canvasGroup, height: 1);
                m_isPanelOpen = true;
            }
        }

        protected override void OnTargetSet(Selectable selectable)
        {
            // Filtering is offered only for grids with at least one discrete property.
            m_parent.SetActive(m_contextMenu.GridViewModel.Properties.Any(x => x.Property.IsDiscrete));

            // The filtering menu still holds the previous target's view model, which stops updating
            // this toggle.
            if (m_filteringMenu.GridViewModel != null)
            {
                m_filteringMenu.GridViewModel.PropertyChanged -= OnPropertyChanged;
            }

            // The grid connection is found in the parents of the target selectable.
            m_filteringMenu.SetFilters(m_contextMenu.GridViewModel, m_contextMenu.TargetSelectable.GetComponentInParent<Grid3DViewModelConnection>());

            // A missing filter counts as inactive.
            SetToggle(m_contextMenu.GridViewModel.GridFilter != null && m_contextMenu.GridViewModel.GridFilter.IsGridFilterActive);
            // Subscribed on every target set; the last one is removed in OnDestroy.
            m_contextMenu.GridViewModel.PropertyChanged += OnPropertyChanged;
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change of the GridFilter property itself updates the toggle.
            if (e.PropertyName == nameof(Grid3DViewModel.GridFilter))
            {
                SetToggle(m_contextMenu.GridViewModel.GridFilter.IsGridFilterActive);
            }
        }
    }
}
