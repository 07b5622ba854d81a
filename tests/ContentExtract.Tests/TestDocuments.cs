using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using NPOI.XSSF.UserModel;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;

namespace ContentExtract.Tests;

/// <summary>Writes the documents the tests read, into a fresh temporary folder.</summary>
public sealed class TestDocuments : IDisposable
{
    public string Directory { get; } = System.IO.Directory.CreateTempSubdirectory("content-extract-tests-").FullName;

    public string Txt(string text)
    {
        var path = Path.Combine(Directory, "plain.txt");
        File.WriteAllText(path, text);
        return path;
    }

    public string Docx(string text)
    {
        var path = Path.Combine(Directory, "word.docx");
        using var document = WordprocessingDocument.Create(path, WordprocessingDocumentType.Document);
        var main = document.AddMainDocumentPart();
        main.Document = new Document(new Body(new Paragraph(new Run(new Text(text)))));
        main.Document.Save();
        return path;
    }

    public string Xlsx(string text, double number)
    {
        var path = Path.Combine(Directory, "sheet.xlsx");
        using var workbook = new XSSFWorkbook();
        var row = workbook.CreateSheet("Sheet1").CreateRow(0);
        row.CreateCell(0).SetCellValue(text);
        row.CreateCell(1).SetCellValue(number);
        using var stream = File.Create(path);
        workbook.Write(stream);
        return path;
    }

    public string Pdf(string text)
    {
        var path = Path.Combine(Directory, "doc.pdf");
        var builder = new PdfDocumentBuilder();
        var font = builder.AddStandard14Font(Standard14Font.Helvetica);
        builder.AddPage(UglyToad.PdfPig.Content.PageSize.A4).AddText(text, 12, new UglyToad.PdfPig.Core.PdfPoint(50, 700), font);
        File.WriteAllBytes(path, builder.Build());
        return path;
    }

    /// <summary>A PNG of the text printed on a page: the PDF of <see cref="Pdf"/> rendered by poppler's pdftoppm.</summary>
    public string Png(string text)
    {
        var image = Path.Combine(Directory, "image");
        using (var pdftoppm = System.Diagnostics.Process.Start("pdftoppm", ["-png", "-r", "150", "-singlefile", Pdf(text), image]))
            pdftoppm.WaitForExit();
        return image + ".png";
    }

    public void Dispose()
    {
        try { System.IO.Directory.Delete(Directory, true); } catch (IOException) { }
    }
}
