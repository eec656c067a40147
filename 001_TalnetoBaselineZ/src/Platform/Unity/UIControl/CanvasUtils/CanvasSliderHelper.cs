using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Talneto.BaselineZ.Platform.Unity.UIControl.CanvasUtils
{
    /// <summary>
    /// Tells when the pointer takes hold of a slider on a canvas and when it lets go.
    /// </summary>
    public class CanvasSliderHelper : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public event Action OnPointerSelect;

        public event Action OnPointerDeselect;

        public void OnPointerDown(PointerEventData eventData)
        {
            OnPointerSelect?.Invoke();
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            OnPointerDeselect?.Invoke();
        }
    }
}
