/*
 * A context-menu toggle that switches a PDF viewer's page fitting through the PDFControlHandler
 * found under the selection. It stays on while the viewer shows the whole page. It refreshes when
 * a document loads or the fitting changes, and it hides itself when the handler reports that no
 * resize button is needed.
 */
using Talneto.BaselineZ.Platform.Unity.PDFReader.Scripts;
using Talneto.BaselineZ.Platform.Unity.Selection;
using UnityEngine;

namespace Talneto.BaselineZHead.Systems.ContextMenus
{
  public class ResizePDFButton : ContextMenuToggleBase<ContextMenuHead_PDF>
  {
    private PDFControlHandler m_pdfControlHandler;

    private bool m_showsWholePage => (m_pdfControlHandler.PDFViewer.PageFitting == Paroxe.PdfRenderer.PDFViewer.PageFittingType.ShowWholePage);
    
    protected override void OnTargetSet(Selectable selectable)
    {
      // The true argument lets the search also find inactive children.
      m_pdfControlHandler = selectable.GetComponentInChildren<PDFControlHandler>(true);
      if (m_pdfControlHandler != null)
      {
        m_pdfControlHandler.OnDocumentLoaded += UpdateUI;
        m_pdfControlHandler.OnPageFittingSet += UpdateUI;
        UpdateUI();
      }
      else
      {
        Debug.LogError("Did not find a PDFControlHandler", selectable);
      }
    }

    protected override void OnDestroy()
    {
      base.OnDestroy();
      
      if (m_pdfControlHandler)
      {
        m_pdfControlHandler.OnDocumentLoaded -= UpdateUI;
        m_pdfControlHandler.OnPageFittingSet -= UpdateUI;

      }
    }

    protected override void OnClicked()
    {
      // The toggle is not set here; it updates when the handler raises OnPageFittingSet.
      m_pdfControlHandler.OnResizeButtonClicked();
    }
    private void UpdateUI()
    {
      // Deactivating the button does not detach these handlers, so later events can make it
      // visible again.
      gameObject.SetActive(m_pdfControlHandler.NeedsResizeButton);
      SetToggle(m_showsWholePage);
    }
  }
}
