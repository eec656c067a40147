/*
 * Base for toggles that control a well bore's log sets. OnTargetSet gathers the log set view model
 * of each log on the well bore, subscribes to their ActiveSelf changes, and lists them in a
 * multi-select panel. Clicking a panel entry flips that log set's ActiveSelf. The main button
 * dispatches an AdminVisibleCommandDto that flips the shared admin view model's visibility, and
 * the toggle state follows the admin's ActiveSelf. Subclasses supply WellBoreViewModel and may
 * override SetViewModel, which runs before the well bore is read.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Talneto.BaselineZ.Geology.Unity.Viewer.ViewModels;
using Talneto.BaselineZ.Platform.Core.CommandSystem;
using Talneto.BaselineZ.Platform.Unity.Commands.CommandDtos;
using Talneto.BaselineZ.Platform.Unity.Controllers;
using Talneto.BaselineZ.Platform.Unity.Inspector;
using Talneto.BaselineZ.Platform.Unity.Selection;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using UnityEngine;
using Zenject;

namespace Talneto.BaselineZHead.Systems.ContextMenus
{
    /// <summary>
    /// Manages everything related to the toggling of menu buttons.
    /// </summary>
    public abstract class GeoModelLogToggle<T> : GeoModelItemToggle<T> where T : IGameObjectViewModel
    {
        #region Serialized Fields

        [SerializeField] private ItemSelectionPanel m_propertySelectionPanel;

        [SerializeField] private ExpandPanelButton m_expandPanelButton;

        #endregion

        #region Private Fields

        private IProjectService m_projectService;
        private IProjectViewModel m_projectViewModel;
        private ICommandBusWithSync m_commandBusWithSync;
        /// <summary>
        /// Taken from the first log set seen and then kept, including across later targets.
        /// </summary>
        private IAdminViewModel m_logAdminViewModel;
        private List<LogSetViewModel> m_availableLogSets = new List<LogSetViewModel>();

        #endregion

        #region Properties

        public abstract WellBoreViewModel WellBoreViewModel { get; }

        private bool IsLogSetActive => m_availableLogSets.Any(logSet => logSet.ActiveSelf);

        /// <summary>
        /// Re-evaluated on each access, so it reflects the current ActiveSelf flags.
        /// </summary>
        private IEnumerable<IItemViewModel> m_activeLogSets => m_availableLogSets.Where(logSet => logSet.ActiveSelf);

        #endregion

        #region Zenject

        [Inject]
        private void Construct(IProjectService projectService, ICommandBusWithSync commandBusWithSync)
        {
            m_projectService = projectService;
            m_commandBusWithSync = commandBusWithSync;
        }

        #endregion

        protected override void Awake()
        {
            base.Awake();

            m_projectViewModel = m_projectService.ProjectViewModel;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (ViewModel != null)
            {
                m_propertySelectionPanel.OnItemClicked -= LogClicked;
            }

            if (m_logAdminViewModel != null)
            {
                m_logAdminViewModel.PropertyChanged -= OnLogAdminPropertyChanged;
            }

            foreach (var logSet in m_availableLogSets)
            {
                logSet.PropertyChanged -= OnLogPropertyChanged;
            }
        }

        protected override void OnTargetSet(Selectable selectable)
        {
            base.OnTargetSet(selectable);

            // Must run before WellBoreViewModel is read below, because subclasses fill it here.
            SetViewModel(selectable);

            if (!isButtonSuitable || WellBoreViewModel == null || WellBoreViewModel.Logs == null || WellBoreViewModel.Logs.Count < 1)
            {
                // Deactivates this game object itself, not m_parent.
                gameObject.SetActive(false);
                return;
            }

            // The previous target's log sets are unsubscribed and replaced by this target's.
            foreach (var logSet in m_availableLogSets)
            {
                logSet.PropertyChanged -= OnLogPropertyChanged;
            }
            m_availableLogSets.Clear();
            foreach (var log in WellBoreViewModel.Logs)
            {
                // Each log's item names its log set, and the project view model maps that to the
                // view model instance; the cast requires a LogSetViewModel back.
                var logSet = (LogSetViewModel)m_projectViewModel.GetViewModel(log.Item.LogSet);
                m_availableLogSets.Add(logSet);
                logSet.PropertyChanged += OnLogPropertyChanged;

                if (m_logAdminViewModel == null)
                {
                    m_logAdminViewModel = logSet.GetAdminViewModel();
                }
            }

            // Unsubscribing first keeps a single handler when the same admin view model is reused
            // across targets.
            m_logAdminViewModel.PropertyChanged -= OnLogAdminPropertyChanged;
            m_logAdminViewModel.PropertyChanged += OnLogAdminPropertyChanged;

            m_propertySelectionPanel.SetItems(m_availableLogSets.Select(logSet => logSet.Name).ToList());
            // Active log sets are shown as selected in the panel.
            m_propertySelectionPanel.MultiSelectedItems = m_activeLogSets.Select(logSet => logSet.Name).ToList();
            m_propertySelectionPanel.OnItemClicked -= LogClicked;
            m_propertySelectionPanel.OnItemClicked += LogClicked;

            SetToggle(m_logAdminViewModel.ActiveSelf);
        }

        protected virtual void SetViewModel(Selectable selectable)
        {
        }

        protected void LogClicked(string logSetName)
        {
            var logSet = m_availableLogSets.FirstOrDefault(logSet => logSet.Name == logSetName);
            var activate = !logSet.ActiveSelf;
            ViewModelPropertyController.SetValue(logSet, nameof(logSet.ActiveSelf), activate);
            // Activating a log set while the admin is hidden also runs OnClicked, which makes the
            // admin visible so the chosen log can be seen.
            if (!m_logAdminViewModel.ActiveSelf && activate)
            {
                OnClicked();
            }
        }

        protected override void OnClicked()
        {
            // When turning logs on with the panel closed, the panel is opened if any log on the
            // well bore is inactive, so the user can pick some.
            if (!m_expandPanelButton.IsExpanded && !m_logAdminViewModel.ActiveSelf)
            {
                if (WellBoreViewModel.Logs.Any(log => !log.ActiveSelf))
                {
                    m_expandPanelButton.ToggleExpand();
                }
            }

            // Visibility goes through the command bus; the toggle updates later from the admin's
            // ActiveSelf notification, not here.
            var command = new AdminVisibleCommandDto()
            {
                Guid = m_logAdminViewModel.Guid,
                Visible = !m_logAdminViewModel.ActiveSelf
            };
            m_commandBusWithSync.DispatchAsync(command);
        }

        protected void OnLogPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var logSet = (IItemViewModel)sender;
            if (e.PropertyName == nameof(logSet.ActiveSelf))
            {
                // Rebuilds the whole multi-selection from all active log sets rather than changing
                // only the sender's entry.
                m_propertySelectionPanel.MultiSelectedItems = m_activeLogSets.Select(logSet => logSet.Name).ToList();
            }
        }

        private void OnLogAdminPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ViewModel.ActiveSelf))
            {
                // Only the admin's visibility drives the toggle; single log set changes only
                // update the panel.
                SetToggle(m_logAdminViewModel.ActiveSelf);
            }
        }

        /// <summary>
        /// Left empty because state comes from the log set and admin handlers, not from the target
        /// view model.
        /// </summary>
        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }
    }
}
