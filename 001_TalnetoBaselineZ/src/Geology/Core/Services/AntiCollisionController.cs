using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Talneto.BaselineZ.Geology.Core.Objects;
using Talneto.BaselineZ.Platform.Unity.Services;
using UnityEngine;

namespace Talneto.BaselineZ.Geology.Core.Services
{
    /// <summary>
    /// Places an anti-collision plane between two wells, as a synced, undoable step: at the middle
    /// of their closest approach (between their stations, or the wellhead of a well without a
    /// survey), facing from the first well to the second.
    /// </summary>
    public class AntiCollisionController : IAntiCollisionController
    {
        private readonly ItemChangeService m_itemChanges;

        public AntiCollisionController(ItemChangeService itemChanges)
        {
            m_itemChanges = itemChanges;
        }

        public Task Calculate(WellBore first, WellBore second)
        {
            var closest = Path(first).SelectMany(p => Path(second).Select(q => (p, q))).OrderBy(pair => (pair.q - pair.p).sqrMagnitude).First();
            var plane = new AntiCollisionPlane(Guid.NewGuid().ToString())
            {
                Name = m_itemChanges.NewName("Anti-collision plane"),
                IsModelled = true,
                FirstWellBore = first,
                SecondWellBore = second,
                Location = (closest.p + closest.q) / 2f,
                Normal = (closest.q - closest.p).normalized,
                Distance = (closest.q - closest.p).magnitude
            };
            return m_itemChanges.Dispatch(null, plane);
        }

        private static IEnumerable<Vector3> Path(WellBore wellBore)
        {
            return wellBore.Stations.Count > 0 ? wellBore.Stations.Select(s => s.Location) : new[] { wellBore.Location };
        }
    }
}
