// Stand-in for Tesseract.Page (Tesseract package, not served): the result of TesseractEngine.Process, the text the
// tesseract program printed for the image (see TesseractEngine.cs).
namespace Tesseract;

public sealed class Page : IDisposable
{
    private readonly string text;

    internal Page(string text)
    {
        this.text = text;
    }

    public string GetText()
    {
        return text;
    }

    public void Dispose()
    {
    }
}
