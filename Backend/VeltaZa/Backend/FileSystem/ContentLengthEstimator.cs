namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// 估算文件应有的最少文本长度（每兆字节 100 个字符）
/// </summary>
internal static class ContentLengthEstimator
{
	public static double Estimate(FileInfo fileInfo)
	{
		return SizeUnit.ToMegabytes((ulong) fileInfo.Length) * 100d;
	}
}
