// Stand-in for Spire.Pdf.PdfPageBase (Spire.Pdf package, not served): one page, a PdfPig page underneath.
namespace Spire.Pdf;

public class PdfPageBase
{
    internal PdfPageBase(UglyToad.PdfPig.Content.Page page)
    {
        Page = page;
    }

    internal UglyToad.PdfPig.Content.Page Page { get; }
}
