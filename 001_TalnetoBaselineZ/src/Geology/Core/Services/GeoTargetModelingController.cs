/*
 * Creates geo targets and replaces their shapes, sending each change through the item change
 * service. CreateGeoTarget builds a new modelled item with a fresh GUID id and a generated name,
 * and dispatches it with no previous item. ChangeGeoTarget finds the existing target in the
 * current project and sets the new shape on the result of Copy. It then dispatches the found
 * target and the edited one as the before and after states.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Talneto.BaselineZ.Geology.Core.Objects;
using Talneto.BaselineZ.Platform.Core.Objects;
using Talneto.BaselineZ.Platform.Unity.Services;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using UnityEngine;

namespace Talneto.BaselineZ.Geology.Core.Services
{
    /// <summary>
    /// Models geological targets for well planning, each creation and shape change a synced,
    /// undoable step; a change to the shape it already has is no step.
    /// </summary>
    public class GeoTargetModelingController : IGeoTargetModelingController
    {
        private readonly ItemChangeService m_itemChanges;
        private readonly IProjectService m_projectService;

        public GeoTargetModelingController(ItemChangeService itemChanges, IProjectService projectService)
        {
            m_itemChanges = itemChanges;
            m_projectService = projectService;
        }

        public Task CreateGeoTarget(Vector3 location, GeoTargetShapeBase shape)
        {
            var geoTarget = new GeoTarget(Guid.NewGuid().ToString())
            {
                Name = m_itemChanges.NewName("Geo target"),
                Location = location,
                Shape = shape,
                IsModelled = true
            };
            return m_itemChanges.Dispatch(null, geoTarget);
        }

        public Task ChangeGeoTarget(ItemId itemId, GeoTargetShapeBase shape)
        {
            // First throws InvalidOperationException when no geo target in the project has this
            // id.
            var geoTarget = m_projectService.Project.Items.OfType<GeoTarget>().First(item => item.ItemId == itemId);
            // The shape is set on the result of Copy rather than on the found item, which is
            // passed to Dispatch as the before state.
            var changed = m_itemChanges.Copy(geoTarget);
            changed.Shape = shape;
            return m_itemChanges.Dispatch(geoTarget, changed);
        }
    }
}
