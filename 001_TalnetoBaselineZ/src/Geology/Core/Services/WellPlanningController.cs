using System;
using System.Linq;
using System.Threading.Tasks;
using Talneto.BaselineZ.Geology.Core.Objects;
using Talneto.BaselineZ.Platform.Unity.Services;
using UnityEngine;

namespace Talneto.BaselineZ.Geology.Core.Services
{
    /// <summary>
    /// Plans wells as synced, undoable steps. A deviated well starts at the surface (y = 0) south of
    /// its target by half the target's depth, goes down to KickOffDepth (a third of the depth at
    /// most), then builds at 3° per 30 m and holds to the target. A side-track leaves its parent at
    /// the kick-off station and builds towards a target SideTrackOffset east of the parent's end.
    /// </summary>
    public class WellPlanningController : IWellPlanningController
    {
        public const float KickOffDepth = 300f;
        public const float SideTrackOffset = 200f;
        public const float TurnRadius = WellCalculationService.CourseLength / (3f * Mathf.Deg2Rad);

        private readonly ItemChangeService m_itemChanges;
        private readonly WellCalculationService m_calculation;

        public WellPlanningController(ItemChangeService itemChanges, WellCalculationService calculation)
        {
            m_itemChanges = itemChanges;
            m_calculation = calculation;
        }

        public Task WellDesignCreateDeviated(Vector3 target, TRAJECTORY_ALGORITHM algorithm)
        {
            var wellhead = new Vector3(target.x, 0f, target.z + target.y / 2f);
            var kickOff = wellhead + Vector3.down * Mathf.Min(KickOffDepth, -target.y / 3f);
            var well = NewWell("Planned well", wellhead, algorithm);
            well.Stations = m_calculation.CurveAndHold(wellhead, Vector3.down, 0f, kickOff, TurnRadius);
            well.Stations.AddRange(m_calculation.CurveAndHold(kickOff, Vector3.down, well.Stations.Last().MD, target, TurnRadius).Skip(1));
            return Dispatch(null, well);
        }

        public Task WellDesignCreateSideTrack(WellBore parent, Vector3 kickOff, TRAJECTORY_ALGORITHM algorithm)
        {
            var station = parent.GetNearestStation(kickOff);
            var well = NewWell(parent.Name + " ST", parent.Location, algorithm);
            well.Parent = parent;
            well.Stations = parent.Stations.TakeWhile(s => s != station).Select(s => new Station { MD = s.MD, Inclination = s.Inclination, Azimuth = s.Azimuth }).ToList();
            var target = (parent.Stations.LastOrDefault() ?? station).Location + Vector3.right * SideTrackOffset;
            well.Stations.AddRange(m_calculation.CurveAndHold(station.Location, m_calculation.Direction(station), station.MD, target, TurnRadius));
            return Dispatch(null, well);
        }

        public Task WellDesignRegenerate(WellBore wellBore, TRAJECTORY_ALGORITHM algorithm)
        {
            var well = m_itemChanges.Copy(wellBore);
            well.TrajectoryAlgorithm = algorithm;
            return Dispatch(wellBore, well);
        }

        private Task Dispatch(WellBore before, WellBore after)
        {
            m_calculation.CalculatePositions(after);
            return m_itemChanges.Dispatch(before, after);
        }

        private WellBore NewWell(string name, Vector3 wellhead, TRAJECTORY_ALGORITHM algorithm)
        {
            return new WellBore(Guid.NewGuid().ToString()) { Name = m_itemChanges.NewName(name), Location = wellhead, TrajectoryAlgorithm = algorithm, IsModelled = true };
        }
    }
}
