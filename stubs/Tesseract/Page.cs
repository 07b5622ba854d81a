// Stand-in for Tesseract.Page (Tesseract package, not served): the result of TesseractEngine.Process. This stand-in
// has no OCR engine, so no Page is ever made (see TesseractEngine.cs).
namespace Tesseract;

public sealed class Page : IDisposable
{
    private Page()
    {
    }

    public string GetText()
    {
        throw new TesseractException("This build has no OCR engine (Tesseract is a stand-in).");
    }

    public void Dispose()
    {
    }
}
