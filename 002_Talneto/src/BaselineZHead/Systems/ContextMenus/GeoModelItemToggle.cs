/*
 * Base for context menu toggles bound to one kind of geo model item view model. On each target set
 * it checks whether the selected object's view model is of type T and shows or hides the button's
 * parent to match. It also moves its PropertyChanged subscription to the new view model.
 * Subclasses call base.OnTargetSet first, then read ViewModel and isButtonSuitable and react to
 * changes in OnPropertyChanged.
 */
using System.ComponentModel;
using Talneto.BaselineZ.Platform.Unity.Controllers;
using Talneto.BaselineZ.Platform.Unity.Selection;
using NaughtyAttributes;
using UnityEngine;

namespace Talneto.BaselineZHead.Systems.ContextMenus
{
    /// <summary>
    /// Manages everything related to the toggling of menu buttons.
    /// </summary>
    public abstract class GeoModelItemToggle<T> : ContextMenuToggleBase<ContextMenuHead_GeoModelItem> where T : IGameObjectViewModel
    {
        #region Serialized Fields

        [InfoBox("The parent to disable if the button is not suitable. Will take this gameobject as default if left empty.")]
        [SerializeField] protected GameObject m_parent;

        #endregion

        #region Protected Fields

        /// <summary>
        /// Updated only when the selectable yields a view model; subclasses return early when it is
        /// false.
        /// </summary>
        protected bool isButtonSuitable;

        #endregion

        #region Properties

        /// <summary>
        /// Keeps the last suitable view model; an unsuitable target does not clear it.
        /// </summary>
        public T ViewModel { get; private set; }

        #endregion

        #region Override Methods

        protected override void Awake()
        {
            base.Awake();

            if (m_parent == null)
            {
                m_parent = gameObject;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (ViewModel != null)
            {
                ViewModel.PropertyChanged -= OnPropertyChanged;
            }
        }

        protected override void OnTargetSet(Selectable selectable)
        {
            if (selectable.TryGetViewModel(out IGameObjectViewModel viewModel))
            {
                // Checked against the runtime type, so any view model implementing T counts as
                // suitable.
                isButtonSuitable = typeof(T).IsAssignableFrom(viewModel.GetType());
                if (isButtonSuitable)
                {
                    // The previous view model is unsubscribed here, the last one in OnDestroy.
                    if (ViewModel != null)
                    {
                        ViewModel.PropertyChanged -= OnPropertyChanged;
                    }
                    ViewModel = (T)viewModel;
                    ViewModel.PropertyChanged += OnPropertyChanged;
                }
            }
            m_parent.SetActive(isButtonSuitable);
        }

        #endregion

        #region Methods

        protected abstract void OnPropertyChanged(object sender, PropertyChangedEventArgs e);

        #endregion
    }
}
