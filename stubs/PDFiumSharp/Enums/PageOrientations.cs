// Stand-in for PDFiumSharp.Enums.PageOrientations (PDFiumSharp package, not served).
namespace PDFiumSharp.Enums;

public enum PageOrientations
{
    Normal = 0,
    Rotated90CW = 1,
    Rotated180 = 2,
    Rotated90CCW = 3
}
