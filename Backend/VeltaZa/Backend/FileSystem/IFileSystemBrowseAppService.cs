using System.Collections.Generic;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// The folder browse service (<c>IFileSystemBrowseAppService</c>): a folder's entries with the ids of their rows of tz_FileSystem.
/// </summary>
internal interface IFileSystemBrowseAppService
{
    IEnumerable<FileItem> GetByDirectory(FileSystemBrowseQuery query);
}
