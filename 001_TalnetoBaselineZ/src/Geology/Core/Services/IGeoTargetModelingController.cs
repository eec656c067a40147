using System.Threading.Tasks;
using Talneto.BaselineZ.Geology.Core.Objects;
using Talneto.BaselineZ.Platform.Core.Objects;
using UnityEngine;

namespace Talneto.BaselineZ.Geology.Core.Services
{
    /// <summary>
    /// Creates geo targets and changes their shape.
    /// </summary>
    public interface IGeoTargetModelingController
    {
        Task CreateGeoTarget(Vector3 location, GeoTargetShapeBase shape);

        Task ChangeGeoTarget(ItemId itemId, GeoTargetShapeBase shape);
    }
}
