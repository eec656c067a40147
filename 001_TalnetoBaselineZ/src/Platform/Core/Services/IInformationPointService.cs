using System;
using System.Threading.Tasks;
using Talneto.BaselineZ.Platform.Core.Objects;
using Talneto.BaselineZ.Platform.Unity.Controllers;
using Talneto.BaselineZ.Platform.Unity.InformationPoints;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Core.Services
{
    /// <summary>
    /// Creates information points on project objects and keeps their markers with their owners.
    /// </summary>
    public interface IInformationPointService
    {
        event Action<InformationPointViewModel> OnInfoPointViewModelAdded;

        void CreateInformationPoint(IItemViewModel viewModel, Vector3 worldPos);

        Task<InformationPoint> SpawnInformationPoint(ItemId pointId, string ownerItemId, Vector3 localPos, float md);
    }
}
