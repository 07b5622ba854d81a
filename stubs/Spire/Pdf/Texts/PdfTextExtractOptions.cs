// Stand-in for Spire.Pdf.Texts.PdfTextExtractOptions (Spire.Pdf package, not served). PdfPig always reads all the
// page's text, so IsExtractAllText is only kept for the callers.
namespace Spire.Pdf.Texts;

public class PdfTextExtractOptions
{
    public bool IsExtractAllText { get; set; }
}
