// Stand-in for PDFiumSharp.PdfPage (PDFiumSharp package, not served): one page, read and rendered by Docnet.Core.
// Only the members the code calls.
using Docnet.Core;
using Docnet.Core.Models;
using Docnet.Core.Readers;
using PDFiumSharp.Enums;
using PDFiumSharp.Types;

namespace PDFiumSharp;

public class PdfPage : IDisposable
{
    private readonly PdfDocument document;
    private readonly int index;
    private readonly IPageReader reader;

    internal PdfPage(PdfDocument document, int index, IPageReader reader)
    {
        this.document = document;
        this.index = index;
        this.reader = reader;
        Handle = new FPDF_PAGE(reader);
    }

    public FPDF_PAGE Handle { get; }

    /// <summary>Width in points</summary>
    public double Width => reader.GetPageWidth();

    /// <summary>Height in points</summary>
    public double Height => reader.GetPageHeight();

    /// <summary>Renders the page over the bitmap's pixels, fitted to its size</summary>
    public void Render(PDFiumBitmap renderTarget, PageOrientations orientation, RenderingFlags flags)
    {
        using var docReader = DocLib.Instance.GetDocReader(document.FileName, new PageDimensions(renderTarget.Width, renderTarget.Height));
        using var pageReader = docReader.GetPageReader(index);
        renderTarget.DrawOver(pageReader.GetImage(), pageReader.GetPageWidth(), pageReader.GetPageHeight());
    }

    public void Dispose() => reader.Dispose();
}
