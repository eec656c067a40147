using Talneto.BaselineZ.Platform.Systems.ContextMenus;
using Talneto.BaselineZ.Platform.Unity.Controllers;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

namespace Talneto.BaselineZ.Platform.Unity.Selection
{
    /// <summary>
    /// An object the user can select: a click on it goes to the select service, which opens the
    /// context menu of the object's kind.
    /// </summary>
    public class Selectable : MonoBehaviour, IPointerClickHandler
    {
        /// <summary>
        /// The kind of menu opened on this object.
        /// </summary>
        public ContextMenuType ContextMenuType = ContextMenuType.GeoModelBasic;

        private ISelectHoverService m_selectHoverService;

        [Inject]
        public void Construct(ISelectHoverService selectHoverService)
        {
            m_selectHoverService = selectHoverService;
        }

        public IGameObjectViewModel ConnectedViewModel => TryGetViewModel(out var viewModel) ? viewModel : null;

        public bool IsViewModel => ConnectedViewModel != null;

        /// <summary>
        /// The selectable on the object or on its nearest parent.
        /// </summary>
        public static Selectable GetSelectable(GameObject gameObject)
        {
            return gameObject == null ? null : gameObject.GetComponentInParent<Selectable>(true);
        }

        /// <summary>
        /// The view model connected to this object or to its nearest connected parent.
        /// </summary>
        public bool TryGetViewModel(out IGameObjectViewModel viewModel)
        {
            viewModel = GetComponentInParent<IViewModelConnection>(true)?.ViewModel as IGameObjectViewModel;
            return viewModel != null;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            m_selectHoverService.ObjectClicked(new HitEventData { TargetObject = gameObject, Position = transform.position });
        }
    }
}
