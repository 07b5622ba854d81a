namespace VeltaZa.Backend.FileSystem.Domain;

/// <summary>
/// Files larger than <see cref="SkipGreaterThan"/> bytes are left out.
/// </summary>
internal class FileSizeFilter
{
    public long? SkipGreaterThan { get; set; }
}
