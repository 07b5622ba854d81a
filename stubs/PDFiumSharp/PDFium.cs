// Stand-in for PDFiumSharp.PDFium (PDFiumSharp package, not served): the FPDFText_* calls the code makes, answered from
// the page's characters that Docnet.Core (PDFium) reads.
using PDFiumSharp.Types;

namespace PDFiumSharp;

public static class PDFium
{
    public static FPDF_TEXTPAGE FPDFText_LoadPage(FPDF_PAGE page) => new(page.Reader.GetCharacters().ToList());

    /// <summary>Number of text rectangles among the characters from <paramref name="start_index"/> on</summary>
    public static int FPDFText_CountRects(FPDF_TEXTPAGE text_page, int start_index, int count) =>
        start_index == 0 ? Math.Min(count, text_page.Rects.Count) : 0;

    public static bool FPDFText_GetRect(FPDF_TEXTPAGE text_page, int rect_index, out double left, out double top, out double right, out double bottom)
    {
        var rect = text_page.Rects[rect_index];
        (left, top, right, bottom) = (rect.Left, rect.Top, rect.Right, rect.Bottom);
        return true;
    }

    /// <summary>The characters whose box centre lies in the rectangle</summary>
    public static string FPDFText_GetBoundedText(FPDF_TEXTPAGE text_page, double left, double top, double right, double bottom) =>
        new(text_page.Characters
            .Where(c => c.Char is not ('\r' or '\n'))
            .Where(c => (c.Box.Left + c.Box.Right) / 2d is var x && x >= left && x <= right
                        && (c.Box.Top + c.Box.Bottom) / 2d is var y && y >= top && y <= bottom)
            .Select(c => c.Char).ToArray());

    /// <summary>The text page holds only the characters copied into it: nothing to release</summary>
    public static void FPDFText_ClosePage(FPDF_TEXTPAGE text_page) { }
}
