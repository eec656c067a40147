using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DG.Tweening;
using Talneto.BaselineZ.Geology.Unity.Services.Interfaces;
using UnityEngine;

namespace Talneto.BaselineZ.HEAD.WorldTransition
{
    /// <summary>
    /// Moves the user between the worlds the room can show: when RoomName in the display service
    /// names another world, the transition mask wipes the view to black, the worlds switch at the
    /// middle, and the mask wipes the new world in.
    /// </summary>
    public class WorldTransitionService : IWorldTransitionService
    {
        /// <summary>
        /// Seconds of a whole transition; the worlds switch halfway.
        /// </summary>
        private const float TransitionDuration = 1f;

        private readonly List<WorldContainer> m_worldContainers = new List<WorldContainer>();
        private readonly IDisplayService m_displayService;
        private bool m_isGridActive;
        private Sequence m_transition;

        /// <summary>
        /// The world the last transition goes to; CurrentWorld changes only at its middle.
        /// </summary>
        private WorldContainer m_targetWorld;

        public event Action<TransitionParameters> OnMiddleTransition;
        public event Action<bool> PassthroughModeToggled;
        public event Action<bool> GridToggled;

        public IEnumerable<WorldContainer> WorldContainers => m_worldContainers;

        public WorldContainer CurrentWorld { get; private set; }

        public bool IsInPassthroughMode { get; private set; }

        public bool IsGridActive
        {
            get => m_isGridActive;
            set
            {
                m_isGridActive = value;
                GridToggled?.Invoke(value);
            }
        }

        public WorldTransitionService(IDisplayService displayService)
        {
            m_displayService = displayService;
            m_displayService.PropertyChanged += OnDisplayPropertyChanged;
        }

        /// <summary>
        /// The world visible at start becomes the current one, and RoomName names it.
        /// </summary>
        public void Register(WorldContainer worldContainer)
        {
            m_worldContainers.Add(worldContainer);
            if (worldContainer.IsVisibleAtStart)
            {
                CurrentWorld = m_targetWorld = worldContainer;
                m_displayService.SetValue("RoomName", worldContainer.WorldName);
            }
        }

        public void Unregister(WorldContainer worldContainer)
        {
            m_worldContainers.Remove(worldContainer);
        }

        private void OnDisplayPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var world = m_worldContainers.FirstOrDefault(x => x.WorldName == m_displayService.RoomName);
            if (e.PropertyName == "RoomName" && world != null && world != m_targetWorld)
            {
                m_targetWorld = world;
                Transition(new TransitionParameters { ContainerFrom = CurrentWorld, ContainerTo = world });
            }
        }

        /// <summary>
        /// The transition camera follows the main camera for the transition; its mask takes the
        /// next wipe shape each time.
        /// </summary>
        private void Transition(TransitionParameters parameters)
        {
            var camera = UnityEngine.Object.FindObjectOfType<TransitionCamera>(true);
            camera.MonoConstructor(Camera.main.gameObject);
            camera.gameObject.SetActive(true);
            var mask = camera.GetComponentInChildren<TransitionMask>();
            mask.SetNextTransitionType(true);
            m_transition?.Kill();
            m_transition = DOTween.Sequence()
                .Append(DOTween.To(() => 0f, mask.SetTransition, 1f, TransitionDuration / 2))
                .AppendCallback(() => MiddleTransition(parameters))
                .Append(DOTween.To(() => 1f, mask.SetTransition, 0f, TransitionDuration / 2))
                .AppendCallback(() => camera.gameObject.SetActive(false));
        }

        private void MiddleTransition(TransitionParameters parameters)
        {
            CurrentWorld = parameters.ContainerTo;
            parameters.ContainerFrom?.SetGetGameObjectState(false);
            parameters.ContainerTo.SetGetGameObjectState(true);
            OnMiddleTransition?.Invoke(parameters);
        }
    }
}
