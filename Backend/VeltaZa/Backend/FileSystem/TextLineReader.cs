namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// 按行读取文本文件
/// </summary>
internal static class TextLineReader
{
	public static IEnumerable<string> ReadLines(string path)
	{
		return File.ReadLines(path);
	}
}
