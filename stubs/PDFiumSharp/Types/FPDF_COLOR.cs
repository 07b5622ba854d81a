// Stand-in for PDFiumSharp.Types.FPDF_COLOR (PDFiumSharp package, not served): an RGBA colour.
namespace PDFiumSharp.Types;

public readonly struct FPDF_COLOR
{
    public FPDF_COLOR(byte r, byte g, byte b, byte a = 255)
    {
        R = r;
        G = g;
        B = b;
        A = a;
    }

    public byte R { get; }
    public byte G { get; }
    public byte B { get; }
    public byte A { get; }
}
