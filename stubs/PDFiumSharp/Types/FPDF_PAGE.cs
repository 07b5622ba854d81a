// Stand-in for PDFiumSharp.Types.FPDF_PAGE (PDFiumSharp package, not served): the handle of a loaded page,
// here the Docnet.Core page reader.
using Docnet.Core.Readers;

namespace PDFiumSharp.Types;

public readonly struct FPDF_PAGE
{
    internal FPDF_PAGE(IPageReader reader)
    {
        Reader = reader;
    }

    internal IPageReader Reader { get; }
}
