// Stand-in for PDFiumSharp.PDFiumBitmap (PDFiumSharp package, not served): a 32-bit BGRA bitmap that pages are
// rendered into and that saves as a .bmp. Only the members the code calls.
using PDFiumSharp.Types;

namespace PDFiumSharp;

public class PDFiumBitmap : IDisposable
{
    private readonly byte[] pixels;

    public PDFiumBitmap(int width, int height, bool hasAlpha)
    {
        Width = width;
        Height = height;
        HasAlpha = hasAlpha;
        pixels = new byte[width * height * 4];
    }

    public int Width { get; }

    public int Height { get; }

    public bool HasAlpha { get; }

    public void Fill(FPDF_COLOR color)
    {
        for (var i = 0; i < pixels.Length; i += 4)
        {
            pixels[i] = color.B;
            pixels[i + 1] = color.G;
            pixels[i + 2] = color.R;
            pixels[i + 3] = color.A;
        }
    }

    /// <summary>Blends a BGRA image (top-left origin) over the bitmap</summary>
    internal void DrawOver(byte[] bgra, int width, int height)
    {
        for (var y = 0; y < Math.Min(height, Height); y++)
            for (var x = 0; x < Math.Min(width, Width); x++)
            {
                var source = (y * width + x) * 4;
                var target = (y * Width + x) * 4;
                var alpha = bgra[source + 3];
                for (var c = 0; c < 3; c++)
                    pixels[target + c] = (byte)((bgra[source + c] * alpha + pixels[target + c] * (255 - alpha)) / 255);
                pixels[target + 3] = Math.Max(pixels[target + 3], alpha);
            }
    }

    /// <summary>Writes the bitmap as a 32-bit .bmp at the given resolution</summary>
    public void Save(Stream stream, double dpiX = 72, double dpiY = 72)
    {
        const int headerSize = 14 + 40;
        var writer = new BinaryWriter(stream);
        writer.Write((byte)'B');
        writer.Write((byte)'M');
        writer.Write(headerSize + pixels.Length);
        writer.Write(0);
        writer.Write(headerSize);
        writer.Write(40);
        writer.Write(Width);
        writer.Write(-Height); // top-down rows
        writer.Write((short)1);
        writer.Write((short)32);
        writer.Write(0); // BI_RGB
        writer.Write(pixels.Length);
        writer.Write((int)Math.Round(dpiX / 0.0254));
        writer.Write((int)Math.Round(dpiY / 0.0254));
        writer.Write(0);
        writer.Write(0);
        writer.Write(pixels);
        writer.Flush();
    }

    public void Dispose()
    {
    }
}
