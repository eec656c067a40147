using System;
using Talneto.BaselineZ.Platform.Unity.Controllers;

namespace Talneto.BaselineZ.Platform.Unity.ViewModelAdmin
{
    /// <summary>
    /// The admin of the view models of one type; it starts shown.
    /// </summary>
    public class AdminViewModel : IAdminViewModel
    {
        public AdminViewModel(Type viewModelType)
        {
            ViewModelType = viewModelType;
        }

        public Guid Guid { get; } = Guid.NewGuid();

        public Type ViewModelType { get; }

        public bool ActiveSelf { get; set; } = true;
    }
}
