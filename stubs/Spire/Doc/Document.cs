// Stand-in for Spire.Doc.Document (Spire.Doc package, not served): loads a Word document (.docx, .docm, .dotx)
// through DocumentFormat.OpenXml and gives its text, one paragraph a line. Only the members the code calls.
using System.Text;
using DocumentFormat.OpenXml.Packaging;

namespace Spire.Doc;

public class Document : IDisposable
{
    private string text = "";

    public void LoadFromFile(string fileName)
    {
        var builder = new StringBuilder();
        using var document = WordprocessingDocument.Open(fileName, false);
        var body = document.MainDocumentPart?.Document?.Body;
        if (body != null)
            foreach (var paragraph in body.Descendants<DocumentFormat.OpenXml.Wordprocessing.Paragraph>())
                builder.AppendLine(paragraph.InnerText);
        text = builder.ToString();
    }

    public string GetText() => text;

    public void Dispose()
    {
    }
}
