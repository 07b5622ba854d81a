// Stand-in for Spire.Pdf.PdfPageCollection (Spire.Pdf package, not served): the pages of a PdfDocument.
namespace Spire.Pdf;

public class PdfPageCollection
{
    private readonly PdfPageBase[] pages;

    internal PdfPageCollection(PdfPageBase[] pages)
    {
        this.pages = pages;
    }

    public int Count => pages.Length;

    public PdfPageBase this[int index] => pages[index];
}
