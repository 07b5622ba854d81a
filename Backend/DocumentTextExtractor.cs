/*
 * Pulls plain text out of PDF, Excel and Word files with the Spire libraries. Each public reader
 * loads a file by path, gathers its text into one string and disposes the loaded document before
 * returning. The Excel reader shares its StringBuilder with private helpers that append each
 * sheet's content.
 */
using Spire.Doc;
using Spire.Pdf.Texts;
using Spire.Xls;
using System.Linq;
using System.Text;

class DocumentTextExtractor
{
    public static string ReadPdfText(string path)
    {
        using (var x = new Spire.Pdf.PdfDocument())
        {
            x.LoadFromFile(path);
            var sb = new StringBuilder(1024);
            for (int i = 0; i < x.Pages.Count; i++)
            {
                // Pages yielding null or empty text are skipped, so they add no blank lines.
                var c = new Spire.Pdf.Texts.PdfTextExtractor(x.Pages[i]).ExtractText(new PdfTextExtractOptions { IsExtractAllText = true });
                if (c == null || c.Length <= 0)
                    continue;
                sb.AppendLine(c);
            }
            return sb.ToString();
        }
    }
    public static string ReadExcelText(string path)
    {
        using (Workbook workbook = new Workbook())
        {
            workbook.LoadFromFile(path);
            var sb = new StringBuilder(1024);
            for (int i = 0; i < workbook.Worksheets.Count; i++)
            {
                var ws = workbook.Worksheets[i];
                // Empty sheets add nothing; the others contribute cell text, then comments, then
                // text box contents.
                if (ws.IsEmpty)
                    continue;
                AppendCellText(sb, ws);
                AppendComments(sb, ws);
                AppendShapes(sb, ws);
                for (var j = 0; j < ws.TextBoxes.Count; j++)
                    sb.AppendLine(ws.TextBoxes[j].Text);
            }
            return sb.ToString();
        }
    }

    // 文本
    static void AppendCellText(StringBuilder builder, Worksheet sheet)
    {
        var sss = sheet.Cells;
        // A sheet's non-blank cell texts share one line, each followed by a space; the line is
        // ended after the loop even when no cell had text.
        for (int xx = 0; xx < sss.Length; xx++)
        {
            var c = sss[xx];
            if (string.IsNullOrWhiteSpace(c.Text))
                continue;
            builder.Append(c.Text + " ");
        }
        builder.AppendLine();
    }
    //形状
    static void AppendShapes(StringBuilder builder, Worksheet sheet)
    {
        foreach (var item in sheet.PrstGeomShapes)
        {
        }
    }

    // 批注
    static void AppendComments(StringBuilder builder, Worksheet sheet)
    {
        foreach (var c in sheet.Comments.Where(x => !string.IsNullOrWhiteSpace(x.Text)))
            builder.AppendLine(c.Text);
    }

    public static string ReadWordText(string path)
    {
        string ss;
        using (var doc = new Document())
        {
            doc.LoadFromFile(path);
            ss = doc.GetText();
        }
        return ss;
    }
}
