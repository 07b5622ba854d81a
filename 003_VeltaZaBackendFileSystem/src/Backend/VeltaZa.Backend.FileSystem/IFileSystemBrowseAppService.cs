using System.Collections.Generic;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// The folder browse service (<c>gh_eval_ayj</c>): a folder's entries with the ids of their rows of tz_FileSystem.
/// </summary>
internal interface IFileSystemBrowseAppService
{
    IEnumerable<gh_eval_awl> GetByDirectory(gh_eval_ax3 query);
}
