using System.Text;
using NPOI.SS.UserModel;
using NPOI.XWPF.Extractor;
using NPOI.XWPF.UserModel;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// 通过 NPOI 读取 Word / Excel 文档文本
/// </summary>
internal static class NpoiTextExtractor
{
	public static string Extract(FileInfo fileInfo)
	{
		return Extract(fileInfo.FullName);
	}

	public static string Extract(string path)
	{
		var extension = Path.GetExtension(path);
		if (string.Equals(extension, ".xls", StringComparison.OrdinalIgnoreCase)
			|| string.Equals(extension, ".xlsx", StringComparison.OrdinalIgnoreCase))
		{
			return ExtractWorkbook(path);
		}

		return ExtractDocument(path);
	}

	public static string ExtractDocument(string path)
	{
		using var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
		var extractor = new XWPFWordExtractor(new XWPFDocument(stream));
		return extractor.Text;
	}

	private static string ExtractWorkbook(string path)
	{
		var builder = new StringBuilder();
		using var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
		using var workbook = WorkbookFactory.Create(stream);
		for (var i = 0; i < workbook.NumberOfSheets; i++)
		{
			foreach (IRow row in workbook.GetSheetAt(i))
			{
				builder.AppendLine(string.Join("\t", row.Cells.Select(cell => cell.ToString())));
			}
		}

		return builder.ToString();
	}
}
