/*
 * Sets a TextMeshPro text and fades it in with DOTween over m_fadeSeconds.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace Talneto.BaselineZPlatform.Platform.Unity.UIControl.UIText
{
    /// <summary>
    /// A text that fades in whenever it changes.
    /// </summary>
    public class AnimatedTextObject : MonoBehaviour
    {
        [SerializeField] private TMP_Text m_text;
        [SerializeField] private float m_fadeSeconds = 0.3f;

        public void SetText(string text)
        {
            SetText(text, m_text.color);
        }

        public void SetText(string text, Color color)
        {
            m_text.text = text;
            // Alpha starts at zero whatever color is given, so the fade runs from invisible to
            // opaque; the one-argument overload keeps the current RGB.
            m_text.color = new Color(color.r, color.g, color.b, 0f);
            m_text.DOFade(1f, m_fadeSeconds);
        }
    }
}
