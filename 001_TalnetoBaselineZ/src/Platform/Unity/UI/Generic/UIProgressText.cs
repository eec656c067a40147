/*
 * Shows a status text and animates it in and out by tweening its Y scale, with durations and delay
 * taken from the injected AnimationSettings. Show activates the object and grows it from 0 to 1
 * after the delay. Hide shrinks it from 1 to 0 and deactivates the object when done.
 */
using Talneto.BaselineZ.Geology.Unity.Application;
using DG.Tweening;
using TMPro;
using UnityEngine;
using Zenject;

namespace Talneto.BaselineZ.Platform.Unity.UI.Generic
{
    public class UIProgressText : MonoBehaviour
    {
        public TMP_Text Text;

        private Tween m_tweenAnim;
        
        private AnimationSettings m_animationSettings;

        [Inject]
        private void Construct(AnimationSettings animationSettings)
        {
            m_animationSettings = animationSettings;
        }

        public void SetText(string text)
        {
            Text.text = text;

            // Forces an immediate layout rebuild, so the new text's size is applied this frame.
            if (GetComponent<RectTransform>())
            {
                UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(GetComponent<RectTransform>());
            }
        }

        public void Hide()
        {
            AnimateBar(0, 1).OnComplete(() => gameObject.SetActive(false));
        }
        
        public void Show()
        {
            gameObject.SetActive(true);
            AnimateBar(1,0).SetDelay(m_animationSettings.GeneralLoadingVisualsDelay);
        }

        private Tween AnimateBar(float endValue, float fromValue)
        {
            // Killing the running tween means a Show after a Hide cancels the pending
            // deactivation, because a killed tween does not fire OnComplete.
            m_tweenAnim?.Kill();
            m_tweenAnim = transform.DOScaleY(endValue, m_animationSettings.GeneralLoadingShowDuration)
                .From(fromValue)
                .SetEase(Ease.OutQuad);
            return m_tweenAnim;
        }
    }
}
