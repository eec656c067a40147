using System.Threading.Tasks;
using Talneto.BaselineZ.Geology.Core.Objects;
using UnityEngine;

namespace Talneto.BaselineZ.Geology.Core.Services
{
    /// <summary>
    /// Plans new wells: a deviated well to a target, a side-track from a well, and a new path by
    /// another calculation method.
    /// </summary>
    public interface IWellPlanningController
    {
        Task WellDesignCreateDeviated(Vector3 target, TRAJECTORY_ALGORITHM algorithm);

        Task WellDesignCreateSideTrack(WellBore parent, Vector3 kickOff, TRAJECTORY_ALGORITHM algorithm);

        Task WellDesignRegenerate(WellBore wellBore, TRAJECTORY_ALGORITHM algorithm);
    }
}
