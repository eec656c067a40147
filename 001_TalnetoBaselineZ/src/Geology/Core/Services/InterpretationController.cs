/*
 * Creates interpreted horizons and faults from picks on seismic slices, sending each change
 * through the item change service. SurfaceCreate makes a new modelled surface at the first pick
 * and records that pick with its slice id and index. SurfaceNewPick appends a pick to the result
 * of copying an existing surface, then dispatches the old surface and the edited one as the before
 * and after states.
 */
using System;
using System.Threading.Tasks;
using Talneto.BaselineZ.Geology.Core.Enums;
using Talneto.BaselineZ.Geology.Core.Objects;
using Talneto.BaselineZ.Geology.Core.Objects.Interfaces;
using Talneto.BaselineZ.Platform.Unity.Services;
using UnityEngine;

namespace Talneto.BaselineZ.Geology.Core.Services
{
    /// <summary>
    /// Interprets horizons and faults on seismic: a first pick creates the surface where it was
    /// made, later picks add to it, each as a synced, undoable step.
    /// </summary>
    public class InterpretationController : IInterpretationController
    {
        private readonly ItemChangeService m_itemChanges;

        public InterpretationController(ItemChangeService itemChanges)
        {
            m_itemChanges = itemChanges;
        }

        public Task SurfaceCreate(Vector3 location, SurfaceType surfaceType, string sliceId, int sliceIndex)
        {
            var id = Guid.NewGuid().ToString();
            // Any SurfaceType other than Horizon gives a Fault.
            Surface surface = surfaceType == SurfaceType.Horizon ? new Horizon(id) : new Fault(id);
            // The lower-cased enum name makes the base name, so SurfaceType.Fault gives
            // "Interpreted fault" before NewName is applied.
            surface.Name = m_itemChanges.NewName("Interpreted " + surfaceType.ToString().ToLowerInvariant());
            surface.Location = location;
            surface.IsModelled = true;
            surface.Picks.Add(new SurfacePick { Location = location, SliceId = sliceId, SliceIndex = sliceIndex });
            return m_itemChanges.Dispatch(null, surface);
        }

        public Task SurfaceNewPick(ISurface surface, Vector3 location, string sliceId, int sliceIndex)
        {
            // The cast throws InvalidCastException if the ISurface passed in is not a Surface.
            var changed = m_itemChanges.Copy((Surface)surface);
            changed.Picks.Add(new SurfacePick { Location = location, SliceId = sliceId, SliceIndex = sliceIndex });
            return m_itemChanges.Dispatch((Surface)surface, changed);
        }
    }
}
