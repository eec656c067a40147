using System;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Selection
{
    /// <summary>
    /// Shows or hides its window, which is active only while shown; a locked visibility refuses the
    /// user's requests. No transition is animated, so every change is instant.
    /// </summary>
    public class WindowVisibilityHandler : MonoBehaviour
    {
        public event Action<bool> OnVisibilityChanged;

        public bool IsVisible => gameObject.activeSelf;

        public bool LockVisibility { get; set; }

        public void RequestVisibility(bool isVisible)
        {
            if (!LockVisibility)
            {
                SetIsVisible(isVisible);
            }
        }

        public void SetIsVisible(bool isVisible)
        {
            gameObject.SetActive(isVisible);
            OnVisibilityChanged?.Invoke(isVisible);
        }

        public void TransitionToVisibility_Instant(bool isVisible)
        {
            SetIsVisible(isVisible);
        }
    }
}
