// Stand-in for Tesseract.Pix (Tesseract package, not served): an image loaded for recognition. It only checks that the
// image file is there; there is no OCR engine to read it (see TesseractEngine.cs).
namespace Tesseract;

public sealed class Pix : IDisposable
{
    private Pix()
    {
    }

    public static Pix LoadFromFile(string filename)
    {
        if (!File.Exists(filename))
            throw new IOException("Failed to load image '" + filename + "'.");
        return new Pix();
    }

    public static Pix LoadFromMemory(byte[] bytes)
    {
        if (bytes == null || bytes.Length == 0)
            throw new IOException("Failed to load image from memory.");
        return new Pix();
    }

    public void Dispose()
    {
    }
}
