using System;
using System.ComponentModel;
using Talneto.BaselineZ.Platform.Unity.Controllers;

namespace Talneto.BaselineZ.Platform.Unity.ViewModelAdmin
{
    /// <summary>
    /// The admin view model of the view models of one type; the kind is shown at the start.
    /// </summary>
    public class AdminViewModel : IAdminViewModel
    {
        private readonly Type m_viewModelType;
        private bool m_activeSelf = true;

        public AdminViewModel(Type viewModelType)
        {
            m_viewModelType = viewModelType;
            Name = viewModelType.Name.Replace("ViewModel", string.Empty) + "s";
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public Guid Guid { get; } = Guid.NewGuid();

        public string Name { get; }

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
            return itemViewModel.GetType() == m_viewModelType;
        }
    }
}
