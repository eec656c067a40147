using System;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Text;
using Talneto.BaselineZ.Platform.Unity.Controllers;

namespace Talneto.BaselineZ.Platform.Unity.ViewModelAdmin
{
    /// <summary>
    /// The admin view model of the view models of one type; the kind is shown at the start. Its Guid
    /// comes from the type's name, so it is the same for every participant.
    /// </summary>
    public class AdminViewModel : IAdminViewModel
    {
        private bool m_activeSelf = true;

        public AdminViewModel(Type viewModelType)
        {
            ViewModelType = viewModelType;
            Name = viewModelType.Name.Replace("ViewModel", string.Empty) + "s";
            Guid = new Guid(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(viewModelType.FullName)));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public Guid Guid { get; }

        public string Name { get; }

        public Type ViewModelType { get; }

        public bool ActiveSelf
        {
            get => m_activeSelf;
            set
            {
                if (m_activeSelf == value)
                {
                    return;
                }

                m_activeSelf = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ActiveSelf)));
            }
        }

        public bool Check(IItemViewModel itemViewModel)
        {
            return itemViewModel.GetType() == ViewModelType;
        }
    }
}
