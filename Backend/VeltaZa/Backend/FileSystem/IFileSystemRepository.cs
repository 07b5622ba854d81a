namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// Reads files of the file table (<c>tz_FileSystem</c>).
/// </summary>
internal interface IFileSystemRepository
{
    Task<List<VeltaZa.AI.Semantic.FileSystem>> GetListAsync(string[] ids);
}
