// Stand-in for PDFiumSharp.Enums.RenderingFlags (PDFiumSharp package, not served).
namespace PDFiumSharp.Enums;

[Flags]
public enum RenderingFlags
{
    None = 0
}
