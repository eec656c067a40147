/*
 * Lets the user pick an environment from the world transition service's user-selectable worlds and
 * keeps the choice in sync with the display service's RoomName. The dropdown lists UI names, while
 * the display service stores internal world names, so both directions translate through the world
 * containers. A selection writes RoomName, and a RoomName change from anywhere updates the
 * dropdown without raising its change event.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Talneto.BaselineZ.Geology.Unity.Services.Interfaces;
using Talneto.BaselineZ.HEAD.WorldTransition;
using Talneto.BaselineZPlatform.UIAssets.Scripts;
using Zenject;

namespace Talneto.BaselineZPlatform.Systems.ProjectExplorer
{
    public class EnvironmentDropdown : DropdownBase
    {
        // <BaseZ protected & private values>
        private IDisplayService m_displayService;
        private IWorldTransitionService m_worldTransitionService;
        // </BaseZ protected & private values>

        [Inject]
        private void Construct(IDisplayService displayService, IWorldTransitionService worldTransitionService)
        // <BaseZ Constructor>
        {
            m_displayService = displayService;
            m_worldTransitionService = worldTransitionService;
        }
        // </BaseZ Constructor>

        // <BaseZ private methods>
        protected override void Awake()
        {
            base.Awake();
            m_displayService.PropertyChanged += OnPropertyChanged;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            m_displayService.PropertyChanged -= OnPropertyChanged;
        }

        protected override List<string> GetDropdownNames()
        {
            return m_worldTransitionService.WorldContainers.
                Where(container => container.IsUserSelecable).
                Select(container => container.UIWorldName).
                ToList();
        }

        protected override void OnDropdownChanged(int value, string name)
        {
            // Maps the chosen UI name back to the container's internal WorldName. First throws
            // InvalidOperationException if no container matches.
            string worldName = m_worldTransitionService.WorldContainers.First(x => x.UIWorldName == name).WorldName;
            m_displayService.SetValue("RoomName", worldName);
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "RoomName")
            {
                string name = m_worldTransitionService.WorldContainers.First(x => x.WorldName == m_displayService.RoomName)
                    .UIWorldName;
                // Setting the value without notify stops OnDropdownChanged from writing RoomName
                // back, which would otherwise loop.
                SetValueWithoutNotify(name);
            }
        }

        // </BaseZ private methods>
    }
}
