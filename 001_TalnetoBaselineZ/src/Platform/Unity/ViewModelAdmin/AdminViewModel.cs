using System;
using System.Security.Cryptography;
using System.Text;
using Talneto.BaselineZ.Platform.Unity.Controllers;

namespace Talneto.BaselineZ.Platform.Unity.ViewModelAdmin
{
    /// <summary>
    /// The admin of the view models of one type; it starts shown. Its Guid comes from the type's
    /// name, so it is the same for every participant.
    /// </summary>
    public class AdminViewModel : IAdminViewModel
    {
        public AdminViewModel(Type viewModelType)
        {
            ViewModelType = viewModelType;
            Guid = new Guid(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(viewModelType.FullName)));
        }

        public Guid Guid { get; }

        public Type ViewModelType { get; }

        public bool ActiveSelf { get; set; } = true;
    }
}
