// Stand-in for PDFiumSharp.PdfDocument (PDFiumSharp package, not served): a PDF opened through Docnet.Core (PDFium),
// its pages measured in points. Only the members the code calls.
using Docnet.Core;
using Docnet.Core.Models;
using Docnet.Core.Readers;

namespace PDFiumSharp;

public class PdfDocument : IDisposable
{
    private readonly IDocReader reader;

    public PdfDocument(string fileName)
    {
        FileName = fileName;
        // scaling 1: page sizes and text boxes in points
        reader = DocLib.Instance.GetDocReader(fileName, new PageDimensions(1d));
        var pages = new PdfPage[reader.GetPageCount()];
        for (var i = 0; i < pages.Length; i++)
            pages[i] = new PdfPage(this, i, reader.GetPageReader(i));
        Pages = new PdfPageCollection(pages);
    }

    internal string FileName { get; }

    public PdfPageCollection Pages { get; }

    public void Dispose()
    {
        foreach (var page in Pages)
            page.Dispose();
        reader.Dispose();
    }
}
