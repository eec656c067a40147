using System.Collections.Generic;
using Talneto.BaselineZ.Platform.Unity.Controllers;

namespace Talneto.BaselineZ.Geology.Unity.Viewer.ViewModels
{
    /// <summary>
    /// A view model of an item that has properties and is coloured by the one selected.
    /// </summary>
    public interface IPropertyItemViewModel : IItemViewModel
    {
        /// <summary>
        /// The property the item is coloured by; "None" or empty for none.
        /// </summary>
        string SelectedPropertyName { get; }

        /// <summary>
        /// The property selected before the current one, or null.
        /// </summary>
        string PreviousProperty { get; }

        IReadOnlyList<PropertyViewModel> Properties { get; }
    }
}
