namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// 纯文本文件读取
/// </summary>
internal static class PlainTextExtractor
{
	public static string Extract(string path)
	{
		return File.ReadAllText(path);
	}
}
