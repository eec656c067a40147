using System;
using Paroxe.PdfRenderer;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.PDFReader.Scripts
{
    /// <summary>
    /// What a PDF's controls do with its viewer: scroll by a slider, change the page, switch between
    /// the page fittings; it tells when a document loaded, the page changed or the controls are blocked.
    /// </summary>
    public class PDFControlHandler : MonoBehaviour
    {
        [SerializeField] private PDFViewer m_pdfViewer;

        public event Action OnDocumentLoaded;

        public event Action<int> OnPageChanged;

        /// <summary>
        /// True while the slider is held, false once it is let go.
        /// </summary>
        public event Action<bool> OnBlockUI;

        public event Action OnPageFittingSet;

        public PDFViewer PDFViewer => m_pdfViewer;

        public PDFDocument LoadedDocument => m_pdfViewer.Document;

        /// <summary>
        /// The pages one under the other; its y position is how far they are scrolled.
        /// </summary>
        public RectTransform PageContainer => m_pdfViewer.PageContainer;

        public float PageContainerHeight => PageContainer.sizeDelta.y;

        public float PDFViewerHeight => ((RectTransform)m_pdfViewer.transform).sizeDelta.y;

        public bool NeedsScrolling => PageContainerHeight > PDFViewerHeight;

        public bool NeedsResizeButton => LoadedDocument != null;

        public int CurrentPageIndex => m_pdfViewer.CurrentPageIndex;

        private void Awake()
        {
            m_pdfViewer.OnDocumentLoaded += (viewer, document) => OnDocumentLoaded?.Invoke();
        }

        public void OnSliderMoved(float value)
        {
            PageContainer.anchoredPosition = new Vector2(0f, value);
            OnPageChanged?.Invoke(CurrentPageIndex);
        }

        public void OnPageChangeClicked(int pageIndex)
        {
            m_pdfViewer.GoToPage(pageIndex);
            OnPageChanged?.Invoke(CurrentPageIndex);
        }

        public void OnSliderGrabbed(bool isGrabbed)
        {
            OnBlockUI?.Invoke(isGrabbed);
        }

        /// <summary>
        /// Switches between showing whole pages and fitting them to the viewer's width.
        /// </summary>
        public void OnResizeButtonClicked()
        {
            m_pdfViewer.PageFitting = m_pdfViewer.PageFitting == PDFViewer.PageFittingType.ShowWholePage
                ? PDFViewer.PageFittingType.ViewerWidth
                : PDFViewer.PageFittingType.ShowWholePage;
            OnPageFittingSet?.Invoke();
        }
    }
}
