using System.Threading.Tasks;
using Talneto.BaselineZ.Geology.Core.Enums;
using Talneto.BaselineZ.Geology.Core.Objects.Interfaces;
using UnityEngine;

namespace Talneto.BaselineZ.Geology.Core.Services
{
    /// <summary>
    /// Interprets horizons and faults from picks on seismic slices.
    /// </summary>
    public interface IInterpretationController
    {
        Task SurfaceCreate(Vector3 location, SurfaceType surfaceType, string sliceId, int sliceIndex);

        Task SurfaceNewPick(ISurface surface, Vector3 location, string sliceId, int sliceIndex);
    }
}
