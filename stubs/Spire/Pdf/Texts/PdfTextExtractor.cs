// Stand-in for Spire.Pdf.Texts.PdfTextExtractor (Spire.Pdf package, not served): a page's text in reading order,
// through PdfPig's ContentOrderTextExtractor.
using UglyToad.PdfPig.DocumentLayoutAnalysis.TextExtractor;

namespace Spire.Pdf.Texts;

public class PdfTextExtractor
{
    private readonly PdfPageBase page;

    public PdfTextExtractor(PdfPageBase page)
    {
        this.page = page;
    }

    public string ExtractText(PdfTextExtractOptions options) => ContentOrderTextExtractor.GetText(page.Page);
}
