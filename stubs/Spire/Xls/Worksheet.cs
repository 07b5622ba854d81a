// Stand-in for Spire.Xls.Worksheet (Spire.XLS package, not served): an NPOI sheet's cells, comments and drawing shapes.
// Only the members the code calls.
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace Spire.Xls;

public class Worksheet
{
    private static readonly DataFormatter Formatter = new();
    private readonly ISheet sheet;

    internal Worksheet(ISheet sheet)
    {
        this.sheet = sheet;
    }

    public bool IsEmpty => sheet.PhysicalNumberOfRows == 0;

    /// <summary>The sheet's non-blank cells, row by row</summary>
    public CellRange[] Cells
    {
        get
        {
            var cells = new List<CellRange>();
            foreach (IRow row in sheet)
                foreach (var cell in row.Cells)
                    if (cell.CellType != CellType.Blank)
                        cells.Add(new CellRange(Formatter.FormatCellValue(cell)));
            return cells.ToArray();
        }
    }

    public IReadOnlyList<ExcelComment> Comments =>
        sheet.GetCellComments().Values.Select(comment => new ExcelComment(comment.String?.String ?? "")).ToList();

    public IReadOnlyList<PrstGeomShape> PrstGeomShapes =>
        Shapes.Where(shape => shape is not XSSFTextBox).Select(shape => new PrstGeomShape(shape.Text ?? "")).ToList();

    public IReadOnlyList<TextBox> TextBoxes =>
        Shapes.OfType<XSSFTextBox>().Select(shape => new TextBox(shape.Text ?? "")).ToList();

    private IEnumerable<XSSFSimpleShape> Shapes =>
        (sheet as XSSFSheet)?.GetDrawingPatriarch()?.GetShapes().OfType<XSSFSimpleShape>() ?? Enumerable.Empty<XSSFSimpleShape>();
}
