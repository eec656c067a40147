using System.ComponentModel;
using System.Linq;
using Talneto.BaselineZ.Platform.Unity.Controllers;
using Talneto.BaselineZ.Platform.Unity.ViewModelAdmin;
using UnityEngine;
using Zenject;

namespace Talneto.BaselineZ.Platform.Unity.GameObjectComponents
{
    /// <summary>
    /// Connects a game object to the view model of the item it shows. Once injected, the object is
    /// active while the view model and its kind are shown, and see-through while it is transparent.
    /// </summary>
    public class ViewModelConnection : MonoBehaviour, IViewModelConnection
    {
        private IGameObjectViewModel m_gameObjectViewModel;
        private IAdminViewModel m_adminViewModel;

        public object ViewModel { get; set; }

        [Inject]
        public void Construct(IAdminViewModelContainer adminViewModelContainer)
        {
            if (!(ViewModel is IItemViewModel viewModel))
            {
                return;
            }

            m_gameObjectViewModel = viewModel;
            m_gameObjectViewModel.PropertyChanged += OnPropertyChanged;
            m_adminViewModel = adminViewModelContainer.AdminViewModels.FirstOrDefault(admin => admin.Check(viewModel));
            if (m_adminViewModel != null)
            {
                m_adminViewModel.PropertyChanged += OnPropertyChanged;
            }
        }

        protected virtual void OnDestroy()
        {
            if (m_gameObjectViewModel != null)
            {
                m_gameObjectViewModel.PropertyChanged -= OnPropertyChanged;
            }

            if (m_adminViewModel != null)
            {
                m_adminViewModel.PropertyChanged -= OnPropertyChanged;
            }
        }

        protected virtual void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IGameObjectViewModel.ActiveSelf))
            {
                gameObject.SetActive(m_gameObjectViewModel.ActiveSelf && (m_adminViewModel == null || m_adminViewModel.ActiveSelf));
            }
            else if (e.PropertyName == nameof(IGameObjectViewModel.Transparent))
            {
                // The children that show items of their own follow their own view models.
                foreach (var renderer in GetComponentsInChildren<Renderer>(true).Where(renderer => renderer.GetComponentInParent<ViewModelConnection>(true) == this))
                {
                    var color = renderer.material.color;
                    renderer.material.color = new Color(color.r, color.g, color.b, m_gameObjectViewModel.Transparent ? 0.5f : 1f);
                }
            }
        }
    }
}
