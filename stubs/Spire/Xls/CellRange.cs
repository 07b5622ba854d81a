// Stand-in for Spire.Xls CellRange (Spire.XLS package, not served): the text of a cell, read through NPOI.
namespace Spire.Xls;

public class CellRange
{
    internal CellRange(string text)
    {
        Text = text;
    }

    public string Text { get; }
}
