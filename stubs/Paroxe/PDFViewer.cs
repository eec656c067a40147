// Stand-in for Paroxe PDF Renderer's viewer: lays out the pages of a loaded document one under the
// other in its page container, each an object with the page's text, sized to the viewer's width or
// to show the whole page; the container's y position is the scroll. Draws nothing.
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Paroxe.PdfRenderer
{
    public class PDFViewer : MonoBehaviour
    {
        public enum PageFittingType { ViewerWidth, ShowWholePage }

        public RectTransform PageContainer;

        private readonly List<RectTransform> m_pages = new List<RectTransform>();
        private PageFittingType m_pageFitting;

        public event Action<PDFViewer, PDFDocument> OnDocumentLoaded;

        public PDFDocument Document { get; private set; }

        public PageFittingType PageFitting
        {
            get => m_pageFitting;
            set
            {
                m_pageFitting = value;
                Layout();
            }
        }

        /// <summary>The last page whose top is scrolled to or past.</summary>
        public int CurrentPageIndex => Math.Max(0, m_pages.FindLastIndex(page => -page.anchoredPosition.y <= PageContainer.anchoredPosition.y + 0.5f));

        public void LoadDocumentFromBuffer(byte[] buffer, string password)
        {
            Document = new PDFDocument(buffer, password);
            m_pages.ForEach(page => Destroy(page.gameObject));
            m_pages.Clear();
            for (int i = 0; i < Document.GetPageCount(); i++)
            {
                var page = new GameObject($"Page {i + 1}", typeof(RectTransform));
                page.transform.SetParent(PageContainer, false);
                page.AddComponent<TextMeshProUGUI>().text = Document.Pages[i].text;
                m_pages.Add((RectTransform)page.transform);
            }
            Layout();
            PageContainer.anchoredPosition = Vector2.zero;
            OnDocumentLoaded?.Invoke(this, Document);
        }

        /// <summary>Scrolls to the top of the page, as far as the pages go.</summary>
        public void GoToPage(int pageIndex)
        {
            var page = m_pages[Mathf.Clamp(pageIndex, 0, m_pages.Count - 1)];
            var end = PageContainer.sizeDelta.y - ((RectTransform)transform).sizeDelta.y;
            PageContainer.anchoredPosition = new Vector2(0f, Mathf.Clamp(-page.anchoredPosition.y, 0f, Mathf.Max(0f, end)));
        }

        private void Layout()
        {
            var viewer = ((RectTransform)transform).sizeDelta;
            float top = 0f;
            for (int i = 0; i < m_pages.Count; i++)
            {
                var (_, width, height) = Document.Pages[i];
                float scale = viewer.x / width;
                if (m_pageFitting == PageFittingType.ShowWholePage) scale = Mathf.Min(scale, viewer.y / height);
                m_pages[i].sizeDelta = new Vector2(width * scale, height * scale);
                m_pages[i].anchoredPosition = new Vector2(0f, -top);
                top += height * scale;
            }
            PageContainer.sizeDelta = new Vector2(viewer.x, top);
        }
    }
}
