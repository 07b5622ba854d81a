// Stand-in for Spire.Xls TextBox (Spire.XLS package, not served): the text of a text box, read through NPOI.
namespace Spire.Xls;

public class TextBox
{
    internal TextBox(string text)
    {
        Text = text;
    }

    public string Text { get; }
}
