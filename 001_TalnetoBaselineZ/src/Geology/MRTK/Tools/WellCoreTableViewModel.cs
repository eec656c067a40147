using System.ComponentModel;
using Talneto.BaselineZ.Platform.Core.Objects;
using Talneto.BaselineZ.Platform.Unity.Controllers;
using UnityEngine;

namespace Talneto.BaselineZ.Geology.MRTK.Tools
{
    /// <summary>
    /// View model of a well core table.
    /// </summary>
    public class WellCoreTableViewModel : IItemViewModel
    {
        public WellCoreTableViewModel(WellCoreTableItem item)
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
    }
}
