using System.Threading.Tasks;

namespace VeltaZa.Backend.FileSystem.Services;

/// <summary>
/// The ignore rules of the file system (table tz_FileSystemIgnore).
/// </summary>
internal interface IFileSystemIgnoreRepository
{
    /// <summary>Stores the rules at once, in a transaction of their own.</summary>
    Task AddImmediateAsync(FileSystemIgnoreChanges changes);
}
