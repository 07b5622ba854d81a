// Stand-in for Spire.Doc.Document (Spire.Doc package, not served): loads a Word document (.docx, .docm, .dotx)
// through DocumentFormat.OpenXml and gives its text, one paragraph a line; an HTML file (.htm, .html), which Spire.Doc
// loads too, gives the text of its page through HtmlAgilityPack (scripts and styles left out, a block a line). Only the members the code calls.
using System.Text;
using DocumentFormat.OpenXml.Packaging;
using HtmlAgilityPack;

namespace Spire.Doc;

public class Document : IDisposable
{
    private static readonly HashSet<string> BlockElements =
        ["title", "p", "div", "br", "li", "tr", "td", "th", "h1", "h2", "h3", "h4", "h5", "h6", "pre", "blockquote"];

    private string text = "";

    public void LoadFromFile(string fileName)
    {
        if (Path.GetExtension(fileName).ToLowerInvariant() is ".htm" or ".html")
        {
            LoadFromHtmlFile(fileName);
            return;
        }

        var builder = new StringBuilder();
        using var document = WordprocessingDocument.Open(fileName, false);
        var body = document.MainDocumentPart?.Document?.Body;
        if (body != null)
            foreach (var paragraph in body.Descendants<DocumentFormat.OpenXml.Wordprocessing.Paragraph>())
                builder.AppendLine(paragraph.InnerText);
        text = builder.ToString();
    }

    private void LoadFromHtmlFile(string fileName)
    {
        var html = new HtmlDocument();
        html.Load(fileName, true);
        var builder = new StringBuilder();
        foreach (var node in html.DocumentNode.Descendants())
        {
            if (node.NodeType == HtmlNodeType.Text && node.ParentNode.Name is not ("script" or "style"))
                builder.Append(HtmlEntity.DeEntitize(node.InnerText));
            else if (BlockElements.Contains(node.Name))
                builder.AppendLine();
        }
        text = builder.ToString();
    }

    public string GetText() => text;

    public void Dispose()
    {
    }
}
