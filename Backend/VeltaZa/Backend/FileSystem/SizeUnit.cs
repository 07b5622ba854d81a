namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// 字节与兆字节换算
/// </summary>
internal static class SizeUnit
{
	private const double BytesPerMegabyte = 1024d * 1024d;

	public static double FromMegabytes(double megabytes)
	{
		return megabytes * BytesPerMegabyte;
	}

	public static double ToMegabytes(ulong bytes)
	{
		return bytes / BytesPerMegabyte;
	}
}
