// Stand-in for Paroxe PDF Renderer's document: the page count and each page's text and size are read
// with PdfPig.
using System.Collections.Generic;
using UglyToad.PdfPig;

namespace Paroxe.PdfRenderer
{
    public class PDFDocument
    {
        internal readonly List<(string text, float width, float height)> Pages = new List<(string, float, float)>();

        public PDFDocument(byte[] buffer, string password)
        {
            using (var document = PdfDocument.Open(buffer, new ParsingOptions { Password = password }))
            {
                foreach (var page in document.GetPages())
                {
                    Pages.Add((page.Text, (float)page.Width, (float)page.Height));
                }
            }
        }

        public int GetPageCount() => Pages.Count;
    }
}
