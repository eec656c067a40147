using System.ComponentModel;
using Talneto.BaselineZ.Platform.Core.Objects;
using Talneto.BaselineZ.Platform.Unity.Controllers;
using UnityEngine;

namespace Assets.Talneto.BaselineZ.Platform.Unity.UIControl.Tools
{
    /// <summary>
    /// View model of the time step animation tool's state in the project.
    /// </summary>
    public class TimeStepAnimationToolViewModel : IItemViewModel
    {
        public TimeStepAnimationToolViewModel(TimeStepAnimationToolItem item)
        {
            Item = item;
        }

        public Item Item { get; }

        public string Name => Item.Name;

        public Vector3 Location => Item.Location;

        public bool ActiveSelf => true;

        public bool Transparent => false;

        /// <summary>
        /// None of its properties changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged { add { } remove { } }

        /// <summary>
        /// The tool's state stored in the project.
        /// </summary>
        public class TimeStepAnimationToolItem : Item
        {
            public TimeStepAnimationToolItem(ItemId id) : base(id) { }
        }
    }
}
