using VeltaZa.Backend.FileSystem;

/// <summary>
/// The ignore rule of the Windows recycle bins (<c>RecycleBinFilter</c>), one of the platform's rules <c>FileSystemFilterStateLoader</c> seeds.
/// </summary>
internal class RecycleBinFilter
{
    public static readonly RecycleBinFilter Instance = new();

    public FileSystemIgnore Rule => new FileSystemIgnore { Expression = "$RECYCLE.BIN", FilterType = "Name" };
}
