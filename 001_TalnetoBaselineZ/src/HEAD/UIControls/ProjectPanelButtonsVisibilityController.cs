/*
 * Shows or hides this panel when the injected progress monitor reports a new progress type: saving
 * collapses it, and any other type expands it. Both directions animate the Y scale between 0 and 1
 * through one shared tween. The object is deactivated only after a collapse finishes.
 */
using Talneto.BaselineZ.Geology.Unity.Application;
using Talneto.BaselineZ.Platform.Unity.Services;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;

using DG.Tweening;

using UnityEngine;

using Zenject;

namespace Talneto.BaselineZ.HEAD.UIControls
{
    public class ProjectPanelButtonsVisibilityController : MonoBehaviour
    {
        /// <summary>
        /// The handler is a plain C# event, so it still fires while the GameObject is inactive,
        /// which is what lets Show reactivate it.
        /// </summary>
        [Inject]
        private void Construct(IProgressMonitorService progressMonitor, AnimationSettings animSettings)
        {
            m_progressMonitorService = progressMonitor;
            m_animationSettings = animSettings;
            m_progressMonitorService.ProgressTypeUpdated += OnProgressTypeUpdated;
        }


        private void Awake()
        {
            // A scale of (1, 0, 1) flattens the panel vertically, which is the state Show starts
            // from and Hide ends in.
            transform.localScale = Vector3.one - Vector3.up;
            gameObject.SetActive(false);
        }
        
        public void OnDestroy()
        {
            m_progressMonitorService.ProgressTypeUpdated -= OnProgressTypeUpdated;
        }

        private void OnProgressTypeUpdated(ProgressType type)
        {
            if (type == ProgressType.SAVING)
            {
                Hide();
            }
            else
            {
                Show();
            }
        }

        private Tween m_tweenAnim;

        private IProgressMonitorService m_progressMonitorService;
        private AnimationSettings       m_animationSettings;

        private void Hide()
        {
            AnimateBar(Vector3.zero.y).OnComplete(() =>
            {
                transform.localScale = Vector3.one - Vector3.up;
                gameObject.SetActive(false);
            });
        }

        private void Show()
        {
            transform.localScale = Vector3.one - Vector3.up;
            gameObject.SetActive(true);
            AnimateBar(Vector3.one.y).SetDelay(m_animationSettings.GeneralLoadingVisualsDelay);
        }

        /// <summary>
        /// Killing the previous tween first stops a pending Show delay, or a Hide completion, from
        /// acting after the opposite call.
        /// </summary>
        private Tween AnimateBar(float endValue)
        {
            m_tweenAnim?.Kill();
            m_tweenAnim = transform.DOScaleY(endValue, m_animationSettings.GeneralLoadingShowDuration).SetEase(Ease.OutQuad);

            return m_tweenAnim;
        }
    }
}
