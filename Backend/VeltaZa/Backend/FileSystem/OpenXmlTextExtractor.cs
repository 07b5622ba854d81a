using System.Text;
using DocumentFormat.OpenXml.Packaging;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// 通过 OpenXml 读取 Word 文档文本，每段一行
/// </summary>
internal static class OpenXmlTextExtractor
{
	public static string Extract(FileInfo fileInfo)
	{
		var builder = new StringBuilder();
		using var document = WordprocessingDocument.Open(fileInfo.FullName, false);
		var body = document.MainDocumentPart?.Document?.Body;
		if (body != null)
		{
			foreach (var paragraph in body.Descendants<DocumentFormat.OpenXml.Wordprocessing.Paragraph>())
			{
				builder.AppendLine(paragraph.InnerText);
			}
		}

		return builder.ToString();
	}
}
