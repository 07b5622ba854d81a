using Spire.Doc;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// 通过 Spire 读取 Office 文档文本
/// </summary>
internal static class SpireTextExtractor
{
	public static string ExtractOffice(string path)
	{
		return ExtractDocument(path);
	}

	public static string ExtractDocument(string path)
	{
		using var document = new Document();
		document.LoadFromFile(path);
		return document.GetText();
	}

	public static string Extract(string path)
	{
		return ExtractDocument(path);
	}
}
