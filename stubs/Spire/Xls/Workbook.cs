// Stand-in for Spire.Xls.Workbook (Spire.XLS package, not served): loads an .xlsx/.xls workbook through NPOI.
// Only the members the code calls.
using NPOI.SS.UserModel;

namespace Spire.Xls;

public class Workbook : IDisposable
{
    private IWorkbook? workbook;

    public WorksheetsCollection Worksheets { get; private set; } = new(Array.Empty<Worksheet>());

    public void LoadFromFile(string fileName)
    {
        workbook?.Dispose();
        using (var stream = File.OpenRead(fileName))
            workbook = WorkbookFactory.Create(stream, readOnly: true);
        var sheets = new Worksheet[workbook.NumberOfSheets];
        for (var i = 0; i < sheets.Length; i++)
            sheets[i] = new Worksheet(workbook.GetSheetAt(i));
        Worksheets = new WorksheetsCollection(sheets);
    }

    public void Dispose()
    {
        workbook?.Dispose();
        workbook = null;
    }
}
