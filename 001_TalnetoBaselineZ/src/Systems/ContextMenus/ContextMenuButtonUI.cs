using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Talneto.BaselineZ.Systems.ContextMenus
{
    /// <summary>
    /// A button of a context menu: it reports the clicks it takes while enabled.
    /// </summary>
    public class ContextMenuButtonUI : MonoBehaviour, IPointerClickHandler
    {
        public event Action OnClick;

        public void OnPointerClick(PointerEventData eventData)
        {
            if (enabled)
            {
                OnClick?.Invoke();
            }
        }
    }
}
