// Stand-in for PDFiumSharp.PdfPageCollection (PDFiumSharp package, not served): the pages of a PdfDocument.
using System.Collections;

namespace PDFiumSharp;

public class PdfPageCollection : IEnumerable<PdfPage>
{
    private readonly PdfPage[] pages;

    internal PdfPageCollection(PdfPage[] pages)
    {
        this.pages = pages;
    }

    public int Count => pages.Length;

    public PdfPage this[int index] => pages[index];

    public IEnumerator<PdfPage> GetEnumerator() => ((IEnumerable<PdfPage>)pages).GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => pages.GetEnumerator();
}
