using System.Collections.Generic;
using System.Linq;

namespace VeltaZa.Backend.FileSystem;

internal partial class FileSystemSourceStateService
{
    /// <summary>The source whose folder is the given one (paths compared as the file system compares them); null when none.</summary>
    private static FileSystemSourceDirectoryState FindDirectoryByPath(string directory, IEnumerable<FileSystemSourceDirectoryState> items)
    {
        if (string.IsNullOrEmpty(directory))
        {
            return null;
        }

        var path = FilePathHelper.TrimEndSeparators(directory);
        return items.FirstOrDefault(x => x.Directory != null && FilePathHelper.ComparePaths(FilePathHelper.TrimEndSeparators(x.Directory), path) == 0);
    }
}
