using System.ComponentModel;
using Talneto.BaselineZ.Platform.Core.Objects;
using Talneto.BaselineZ.Platform.Core.Services;
using Talneto.BaselineZ.Platform.Unity.Controllers;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.InformationPoints
{
    /// <summary>
    /// The view model of an information point: the item it belongs to and where it sits on it.
    /// </summary>
    public class InformationPointViewModel : IItemViewModel, IGameObjectViewModel
    {
        public InformationPointViewModel(InformationPoint informationPoint)
        {
            Item = informationPoint;
            Md = informationPoint.MD;
            OwnerItemId = informationPoint.Parent?.ItemId;
        }

        public InformationPoint Item { get; }

        Item IItemViewModel.Item => Item;

        public string Name => Item.Name;

        /// <summary>
        /// Location of the point in the local space of the shown model.
        /// </summary>
        public Vector3 Location => ServiceContainer.Instance.GetService<IScalingService>().GetLocation(Item.Location);

        /// <summary>
        /// Id of the item the point is pinned to.
        /// </summary>
        public string OwnerItemId { get; set; }

        /// <summary>
        /// Position in the owner's local space.
        /// </summary>
        public Vector3 LocalPosition { get; set; }

        public float Md { get; set; }

        public bool ActiveSelf { get; set; } = true;

        public bool Transparent => false;

        /// <summary>
        /// None of its shown properties changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged { add { } remove { } }

        /// <summary>
        /// True for points placed by a user, false for points read from the repository.
        /// </summary>
        public bool IsUserGenerated { get; set; }
    }
}
