// Stand-in for Spire.Xls ExcelComment (Spire.XLS package, not served): the text of a cell comment, read through NPOI.
namespace Spire.Xls;

public class ExcelComment
{
    internal ExcelComment(string text)
    {
        Text = text;
    }

    public string Text { get; }
}
