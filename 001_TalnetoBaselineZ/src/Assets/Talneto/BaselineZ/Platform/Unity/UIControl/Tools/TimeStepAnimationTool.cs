using System;
using System.Collections.Generic;
using System.Linq;
using Talneto.BaselineZ.Geology.Unity.Viewer.ViewModels;
using Talneto.BaselineZ.Platform.Core.Objects;
using Talneto.BaselineZ.Platform.Systems.TimeAnimations;
using Talneto.BaselineZ.Platform.Unity.Inspector;
using Talneto.BaselineZ.Platform.Unity.Services;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZPlatform.Systems.Tools;
using UnityEngine;
using Zenject;

namespace Assets.Talneto.BaselineZ.Platform.Unity.UIControl.Tools
{
    /// <summary>
    /// The tool that animates properties through their time steps; it takes part in the project
    /// callbacks. While it is on, the active player's item is coloured by the next step of its
    /// time-step property every StepSeconds.
    /// </summary>
    public class TimeStepAnimationTool : ToolBase, IProjectHandler
    {
        [SerializeField] private GameObject m_tool;
        [SerializeField] private float m_stepSeconds = 1f;

        private readonly List<TimeStepPlayer> m_players = new List<TimeStepPlayer>();
        private readonly StringToPropertyTimeStepsResolver m_stepsResolver = new StringToPropertyTimeStepsResolver();
        private DiContainer m_container;
        private float m_nextStepTime;

        public event Action<bool> OnToolToggled;

        /// <summary>
        /// The tool's object, active while the tool is on.
        /// </summary>
        public GameObject Tool => m_tool;

        public TimeStepPlayer ActivePlayer { get; private set; }

        /// <summary>
        /// The container: the tool is made before the project service can be.
        /// </summary>
        [Inject]
        private void Construct(DiContainer container)
        {
            m_container = container;
        }

        /// <summary>
        /// Makes the item's player the active one; an item without one gets one when create is set.
        /// </summary>
        public void SetPlayerById(ItemId id, bool create)
        {
            ActivePlayer = m_players.FirstOrDefault(player => player.Id == id);
            if (ActivePlayer == null && create)
            {
                ActivePlayer = new TimeStepPlayer { Id = id };
                m_players.Add(ActivePlayer);
            }
        }

        public void ToggleTool()
        {
            m_tool.SetActive(!m_tool.activeSelf);
            OnToolToggled?.Invoke(m_tool.activeSelf);
        }

        private void Update()
        {
            if (!m_tool.activeSelf || ActivePlayer == null || Time.time < m_nextStepTime)
            {
                return;
            }

            m_nextStepTime = Time.time + m_stepSeconds;
            var viewModel = (IPropertyItemViewModel)m_container.Resolve<IProjectService>().ProjectViewModel.GetViewModel(ActivePlayer.Id);
            var current = viewModel.Properties.FirstOrDefault(property => property.Name == viewModel.SelectedPropertyName);
            var steps = m_stepsResolver.GetOrderedStepsByString(viewModel, current)
                        ?? viewModel.Properties.Select(property => m_stepsResolver.GetOrderedStepsByString(viewModel, property)).FirstOrDefault(found => found != null);
            if (steps == null)
            {
                return;
            }

            var next = steps[(Array.IndexOf(steps, current) + 1) % steps.Length];
            ViewModelPropertyController.SetValue(viewModel, nameof(IPropertyItemViewModel.SelectedPropertyName), next.Name);
        }

        /// <summary>
        /// The animation of one item's time steps.
        /// </summary>
        public class TimeStepPlayer
        {
            public ItemId Id { get; set; }
        }
    }
}
