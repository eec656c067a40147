/*
 * Holds the PDF viewer and its control manager for a window that shows a PDF.
 */
using Talneto.BaselineZ.Platform.Unity.PDFReader.Scripts;
using Paroxe.PdfRenderer;

namespace Talneto.BaselineZ.Platform.Unity.ARRooms.WindowSystem
{
    public class PDFContainer : ContentContainer
    {
        public PDFViewer PDFViewer;
        public HolowindowPDFControlManager ControlManager;
    }
}
