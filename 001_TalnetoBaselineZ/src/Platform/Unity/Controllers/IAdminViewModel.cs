using System;
using System.ComponentModel;

namespace Talneto.BaselineZ.Platform.Unity.Controllers
{
    /// <summary>
    /// The view model of one kind of item view models (all wells, all log sets): its name and
    /// whether the kind is shown.
    /// </summary>
    public interface IAdminViewModel : INotifyPropertyChanged
    {
        Guid Guid { get; }

        /// <summary>
        /// The kind's name in the plural, such as "WellBores".
        /// </summary>
        string Name { get; }

        Type ViewModelType { get; }

        bool ActiveSelf { get; }

        /// <summary>
        /// Whether the view model is of this kind.
        /// </summary>
        bool Check(IItemViewModel itemViewModel);
    }
}
