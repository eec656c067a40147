using System;

namespace Talneto.BaselineZ.Platform.Unity.Controllers
{
    /// <summary>
    /// Groups the view models of one kind, which it shows or hides together.
    /// </summary>
    public interface IAdminViewModel
    {
        Guid Guid { get; }

        Type ViewModelType { get; }

        bool ActiveSelf { get; set; }
    }
}
