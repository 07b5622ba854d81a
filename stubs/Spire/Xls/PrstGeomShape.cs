// Stand-in for Spire.Xls PrstGeomShape (Spire.XLS package, not served): the text of a preset-geometry shape, read through NPOI.
namespace Spire.Xls;

public class PrstGeomShape
{
    internal PrstGeomShape(string text)
    {
        Text = text;
    }

    public string Text { get; }
}
