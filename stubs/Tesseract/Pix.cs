// Stand-in for Tesseract.Pix (Tesseract package, not served): an image loaded for recognition, kept as the file the
// tesseract program reads (see TesseractEngine.cs). An image in memory is written to a temporary file, deleted on Dispose.
namespace Tesseract;

public sealed class Pix : IDisposable
{
    private readonly bool temporary;

    private Pix(string path, bool temporary)
    {
        Path = path;
        this.temporary = temporary;
    }

    internal string Path { get; }

    public static Pix LoadFromFile(string filename)
    {
        if (!File.Exists(filename))
            throw new IOException("Failed to load image '" + filename + "'.");
        return new Pix(filename, false);
    }

    public static Pix LoadFromMemory(byte[] bytes)
    {
        if (bytes == null || bytes.Length == 0)
            throw new IOException("Failed to load image from memory.");
        var path = System.IO.Path.GetTempFileName();
        File.WriteAllBytes(path, bytes);
        return new Pix(path, true);
    }

    public void Dispose()
    {
        if (temporary)
            File.Delete(Path);
    }
}
