namespace VeltaZa.Backend.FileSystem.Domain;

/// <summary>
/// Sizes in bytes.
/// </summary>
internal static class SizeConverter
{
    public static long FromMegabytes(double megabytes) => (long)(megabytes * 1024 * 1024);
}
