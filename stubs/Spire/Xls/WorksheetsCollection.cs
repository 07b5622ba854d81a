// Stand-in for Spire.Xls.Collections.WorksheetsCollection (Spire.XLS package, not served): a workbook's sheets.
namespace Spire.Xls;

public class WorksheetsCollection
{
    private readonly Worksheet[] sheets;

    internal WorksheetsCollection(Worksheet[] sheets)
    {
        this.sheets = sheets;
    }

    public int Count => sheets.Length;

    public Worksheet this[int index] => sheets[index];
}
