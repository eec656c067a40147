using System.Threading.Tasks;
using DG.Tweening;
using UnityEngine;

namespace Talneto.BaselineZ.Apps.GeologyApp.AR.UI
{
    /// <summary>
    /// Animates a screen in by fading its canvas group from clear to opaque.
    /// </summary>
    public class UIMenuScreenAnimationHandler : MonoBehaviour
    {
        public float AnimationDuration = 0.3f;

        public virtual Task AnimateIn()
        {
            var canvasGroup = GetComponent<CanvasGroup>();
            if (canvasGroup == null)
            {
                return Task.CompletedTask;
            }

            canvasGroup.alpha = 0f;
            return canvasGroup.DOFade(1f, AnimationDuration).AsyncWaitForCompletion();
        }
    }
}
