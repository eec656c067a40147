using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Talneto.BaselineZPlatform.Platform.Unity.UIControl.Menus
{
    /// <summary>
    /// A menu of pages of which the top of a stack shows, fading in; the page it covers is hidden.
    /// </summary>
    public class MenuStackControllerWithFade : MonoBehaviour
    {
        [SerializeField] private float m_fadeDuration = .2f;

        private readonly Stack<RectTransform> m_pages = new Stack<RectTransform>();

        /// <summary>
        /// Starts empty: the pages shown before are hidden.
        /// </summary>
        public void InitializeMenu()
        {
            HideMenu(true);
        }

        public void PushMenuPage(RectTransform page)
        {
            if (m_pages.Count > 0)
            {
                m_pages.Peek().gameObject.SetActive(false);
            }

            m_pages.Push(page);
            page.gameObject.SetActive(true);
            var canvasGroup = page.GetComponent<CanvasGroup>();
            if (canvasGroup != null)
            {
                canvasGroup.alpha = 0f;
                canvasGroup.DOFade(1f, m_fadeDuration);
            }
        }

        /// <summary>
        /// Hides the top page; with clearStack the menu starts again empty.
        /// </summary>
        public void HideMenu(bool clearStack)
        {
            if (m_pages.Count > 0)
            {
                m_pages.Peek().gameObject.SetActive(false);
            }

            if (clearStack)
            {
                m_pages.Clear();
            }
        }
    }
}
