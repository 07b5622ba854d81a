// Stand-in for Spire.Pdf.PdfDocument (Spire.Pdf package, not served): opens a PDF through PdfPig.
// Only the members the code calls.
namespace Spire.Pdf;

public class PdfDocument : IDisposable
{
    private UglyToad.PdfPig.PdfDocument? document;

    public PdfPageCollection Pages { get; private set; } = new(Array.Empty<PdfPageBase>());

    public void LoadFromFile(string filename)
    {
        document?.Dispose();
        document = UglyToad.PdfPig.PdfDocument.Open(filename);
        Pages = new PdfPageCollection(document.GetPages().Select(page => new PdfPageBase(page)).ToArray());
    }

    public void Dispose()
    {
        document?.Dispose();
        document = null;
    }
}
