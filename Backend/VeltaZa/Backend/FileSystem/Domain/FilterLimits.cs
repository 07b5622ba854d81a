namespace VeltaZa.Backend.FileSystem.Domain;

/// <summary>
/// A source's limits: the file size and text length above which its files are left out.
/// </summary>
internal class FilterLimits
{
    public FileSizeFilter FileSizeFilter { get; set; }

    public TextFilter TextLengthFilter { get; set; }
}
