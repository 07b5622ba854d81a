// Stand-in for IFilterTextReader.FilterReader (IFilterTextReader package, not served; the real one reads text through the
// Windows IFilter COM components). This TextReader gets the same text from served readers, on any system:
// plain text as is, .docx/.pptx through DocumentFormat.OpenXml, .xlsx/.xls through NPOI, .pdf through PdfPig,
// .rtf through RtfPipe and .htm/.html through HtmlAgilityPack. Other extensions raise IFFilterNotFound, as the real
// reader does for an extension with no IFilter installed.
using System.Text;
using DocumentFormat.OpenXml.Packaging;
using HtmlAgilityPack;
using IFilterTextReader.Exceptions;
using NPOI.SS.UserModel;
using UglyToad.PdfPig;
using UglyToad.PdfPig.DocumentLayoutAnalysis.TextExtractor;

namespace IFilterTextReader;

/// <summary>
/// A <see cref="TextReader"/> over the text of a document
/// </summary>
public class FilterReader : TextReader
{
    private static readonly HashSet<string> PlainTextExtensions = new(StringComparer.OrdinalIgnoreCase)
    {
        ".txt", ".text", ".csv", ".log", ".md", ".ini", ".xml", ".json"
    };

    private readonly StringReader reader;

    static FilterReader()
    {
        // RtfPipe decodes RTF code pages (e.g. 1252, 936) through the code-page encodings
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
    }

    /// <summary>
    /// Opens the text of <paramref name="fileName"/>, read as a file of type <paramref name="extension"/>
    /// (the file's own extension when empty)
    /// </summary>
    public FilterReader(string fileName, string extension = "", FilterReaderOptions? filterReaderOptions = null)
    {
        if (!File.Exists(fileName))
            throw new FileNotFoundException("Could not find the file '" + fileName + "'", fileName);

        if (string.IsNullOrEmpty(extension))
            extension = Path.GetExtension(fileName);

        reader = new StringReader(ReadText(fileName, extension.ToLowerInvariant()));
    }

    private static string ReadText(string fileName, string extension)
    {
        if (PlainTextExtensions.Contains(extension))
            return File.ReadAllText(fileName);

        return extension switch
        {
            ".docx" or ".docm" => ReadWordprocessing(fileName),
            ".pptx" => ReadPresentation(fileName),
            ".xlsx" or ".xlsm" or ".xls" => ReadWorkbook(fileName),
            ".pdf" => ReadPdf(fileName),
            ".rtf" => ReadHtmlText(RtfPipe.Rtf.ToHtml(File.ReadAllText(fileName, Encoding.Latin1))),
            ".htm" or ".html" => ReadHtmlText(File.ReadAllText(fileName)),
            _ => throw new IFFilterNotFound("There is no IFilter installed for the extension '" + extension + "'")
        };
    }

    private static string ReadWordprocessing(string fileName)
    {
        var text = new StringBuilder();
        using var document = WordprocessingDocument.Open(fileName, false);
        var body = document.MainDocumentPart?.Document?.Body;
        if (body != null)
            foreach (var paragraph in body.Descendants<DocumentFormat.OpenXml.Wordprocessing.Paragraph>())
                text.AppendLine(paragraph.InnerText);
        return text.ToString();
    }

    private static string ReadPresentation(string fileName)
    {
        var text = new StringBuilder();
        using var document = PresentationDocument.Open(fileName, false);
        var presentation = document.PresentationPart;
        if (presentation != null)
            foreach (var slide in presentation.SlideParts)
                foreach (var paragraph in slide.Slide!.Descendants<DocumentFormat.OpenXml.Drawing.Paragraph>())
                    text.AppendLine(paragraph.InnerText);
        return text.ToString();
    }

    private static string ReadWorkbook(string fileName)
    {
        var text = new StringBuilder();
        var formatter = new DataFormatter();
        using var stream = File.OpenRead(fileName);
        using var workbook = WorkbookFactory.Create(stream, readOnly: true);
        for (var i = 0; i < workbook.NumberOfSheets; i++)
        {
            var sheet = workbook.GetSheetAt(i);
            foreach (IRow row in sheet)
            {
                var cells = row.Cells.Select(cell => formatter.FormatCellValue(cell)).Where(value => !string.IsNullOrEmpty(value));
                text.AppendLine(string.Join("\t", cells));
            }
        }
        return text.ToString();
    }

    private static string ReadPdf(string fileName)
    {
        var text = new StringBuilder();
        using var document = PdfDocument.Open(fileName);
        foreach (var page in document.GetPages())
            text.AppendLine(ContentOrderTextExtractor.GetText(page));
        return text.ToString();
    }

    private static string ReadHtmlText(string html)
    {
        var document = new HtmlDocument();
        document.LoadHtml(html);
        var text = new StringBuilder();
        foreach (var node in document.DocumentNode.DescendantsAndSelf().OfType<HtmlTextNode>())
        {
            if (node.ParentNode?.Name is "script" or "style")
                continue;
            var value = HtmlEntity.DeEntitize(node.Text).Trim();
            if (value.Length > 0)
                text.AppendLine(value);
        }
        return text.ToString();
    }

    public override int Peek() => reader.Peek();

    public override int Read() => reader.Read();

    public override int Read(char[] buffer, int index, int count) => reader.Read(buffer, index, count);

    public override string? ReadLine() => reader.ReadLine();

    public override string ReadToEnd() => reader.ReadToEnd();

    protected override void Dispose(bool disposing)
    {
        if (disposing)
            reader.Dispose();
        base.Dispose(disposing);
    }
}
