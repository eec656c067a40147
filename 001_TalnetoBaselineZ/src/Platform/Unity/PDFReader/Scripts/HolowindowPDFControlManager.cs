namespace Talneto.BaselineZ.Platform.Unity.PDFReader.Scripts
{
    /// <summary>
    /// The PDF controls of a room window, which its PDF menu's control bar works.
    /// </summary>
    public class HolowindowPDFControlManager : PDFControlHandler
    {
    }
}
