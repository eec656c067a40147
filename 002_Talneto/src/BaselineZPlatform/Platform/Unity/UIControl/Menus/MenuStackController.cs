using System;
using System.Collections.Generic;
using UnityEngine;

namespace Talneto.BaselineZPlatform.Platform.Unity.UIControl.Menus
{
    /// <summary>
    /// A menu of pages of which the top of a stack shows; it starts with its first page. A page
    /// coming to the top takes input again.
    /// </summary>
    public class MenuStackController : MonoBehaviour
    {
        [SerializeField] private RectTransform m_startPage;
        [SerializeField] private CanvasGroup m_canvasGroup;

        private readonly Stack<RectTransform> m_pages = new Stack<RectTransform>();

        /// <summary>
        /// Raised with the top page before it is hidden for another.
        /// </summary>
        public event Action<RectTransform> OnBeforePageHidden;

        private void Awake()
        {
            PushMenuPage(m_startPage);
        }

        public void PushMenuPage(RectTransform page)
        {
            gameObject.SetActive(true);
            HideTop();
            m_pages.Push(page);
            ShowTop();
        }

        /// <summary>
        /// Goes back to the page before the top one.
        /// </summary>
        public void PopMenuPage()
        {
            if (m_pages.Count < 2)
            {
                return;
            }

            HideTop();
            m_pages.Pop();
            ShowTop();
        }

        /// <summary>
        /// Hides the menu; with clearStack it starts again from its first page when shown.
        /// </summary>
        public void HideMenu(bool clearStack)
        {
            if (clearStack)
            {
                while (m_pages.Count > 1)
                {
                    HideTop();
                    m_pages.Pop();
                }
            }

            gameObject.SetActive(false);
        }

        public void ToggleMenuInteraction(bool interactable)
        {
            m_canvasGroup.interactable = interactable;
        }

        private void ShowTop()
        {
            m_pages.Peek().gameObject.SetActive(true);
            m_canvasGroup.interactable = true;
        }

        private void HideTop()
        {
            if (m_pages.Count == 0)
            {
                return;
            }

            OnBeforePageHidden?.Invoke(m_pages.Peek());
            m_pages.Peek().gameObject.SetActive(false);
        }
    }
}
