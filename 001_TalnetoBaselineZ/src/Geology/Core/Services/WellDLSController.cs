using System;
using System.Linq;
using System.Threading.Tasks;
using Talneto.BaselineZ.Geology.Core.Objects;
using Talneto.BaselineZ.Platform.Unity.Selection;
using Talneto.BaselineZ.Platform.Unity.Services;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using UnityEngine;

namespace Talneto.BaselineZ.Geology.Core.Services
{
    /// <summary>
    /// Makes the dogleg severity log of the selected well as a synced, undoable step: at each
    /// station, the severity (degrees per 30 m) of the course from the station before (0 at the
    /// first). The well's log "NAME DLS" is made again if it has one.
    /// </summary>
    public class WellDLSController : IWellDLSController
    {
        private readonly ItemChangeService m_itemChanges;
        private readonly WellCalculationService m_calculation;
        private readonly ISelectHoverService m_selectHoverService;
        private readonly IProjectService m_projectService;

        public WellDLSController(ItemChangeService itemChanges, WellCalculationService calculation, ISelectHoverService selectHoverService, IProjectService projectService)
        {
            m_itemChanges = itemChanges;
            m_calculation = calculation;
            m_selectHoverService = selectHoverService;
            m_projectService = projectService;
        }

        public Task Calculate()
        {
            var selection = m_selectHoverService.CurrentSelection;
            var wellBore = (selection != null ? selection.ConnectedViewModel as Platform.Unity.Controllers.IItemViewModel : null)?.Item as WellBore;
            if (wellBore == null)
            {
                Debug.LogWarning("Select a well to make its DLS log");
                return Task.CompletedTask;
            }

            var stations = wellBore.Stations;
            var existing = m_projectService.Project.Items.OfType<Log>().FirstOrDefault(log => log.Parent == wellBore && log.Name == wellBore.Name + " DLS");
            var dls = new Log(existing?.ItemId ?? Guid.NewGuid().ToString())
            {
                Name = wellBore.Name + " DLS",
                Parent = wellBore,
                Location = wellBore.Location,
                IsModelled = true,
                Depths = stations.Select(s => s.MD).ToArray(),
                Values = stations.Select((s, i) => i == 0 ? 0f : m_calculation.DoglegSeverity(stations[i - 1], s)).ToArray()
            };
            return m_itemChanges.Dispatch(existing, dls);
        }
    }
}
