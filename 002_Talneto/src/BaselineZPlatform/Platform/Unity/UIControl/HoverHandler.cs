/*
 * Turns the EventSystem's pointer enter and exit callbacks into OnHoverEnter and OnHoverExit,
 * which each subclass implements. OnEnable is empty and virtual, so a subclass may override it
 * without calling base.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Talneto.BaselineZPlatform.Platform.Unity.UIControl
{
    /// <summary>
    /// Reacts to a pointer entering and leaving the element.
    /// </summary>
    public abstract class HoverHandler : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        protected virtual void OnEnable()
        {
        }

        public abstract void OnHoverEnter(PointerEventData eventData);

        public abstract void OnHoverExit(PointerEventData eventData);

        public void OnPointerEnter(PointerEventData eventData)
        {
            OnHoverEnter(eventData);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            OnHoverExit(eventData);
        }
    }
}
