// Stand-in for PDFiumSharp.Types.FPDF_TEXTPAGE (PDFiumSharp package, not served): a page's characters with their boxes
// (top-left origin), and the rectangles of its text runs: one per line, as PDFium splits at line ends.
using Docnet.Core.Models;

namespace PDFiumSharp.Types;

public readonly struct FPDF_TEXTPAGE
{
    internal FPDF_TEXTPAGE(IReadOnlyList<Character> characters)
    {
        Characters = characters;
        var rects = new List<BoundBox>();
        int? left = null, top = null, right = null, bottom = null;
        foreach (var character in characters)
        {
            if (character.Char is '\r' or '\n')
            {
                if (left != null)
                    rects.Add(new BoundBox(left.Value, top!.Value, right!.Value, bottom!.Value));
                left = top = right = bottom = null;
                continue;
            }
            var box = character.Box;
            left = Math.Min(left ?? box.Left, box.Left);
            top = Math.Min(top ?? box.Top, box.Top);
            right = Math.Max(right ?? box.Right, box.Right);
            bottom = Math.Max(bottom ?? box.Bottom, box.Bottom);
        }
        if (left != null)
            rects.Add(new BoundBox(left.Value, top!.Value, right!.Value, bottom!.Value));
        Rects = rects;
    }

    internal IReadOnlyList<Character> Characters { get; }

    internal IReadOnlyList<BoundBox> Rects { get; }
}
