using System;
using System.IO;
using System.Linq;
using VeltaZa.Backend.FileSystem.Contracts;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// Finds the source (indexed folder) of a path in the source registry (<c>PathSourceResolver</c>), and where a renamed file went.
/// </summary>
internal sealed class PathSourceResolver
{
    private readonly IFileSystemSourceRegistry _sources;

    public PathSourceResolver(IFileSystemSourceRegistry sources)
    {
        _sources = sources;
    }

    /// <summary>The source whose folder holds <paramref name="path"/> (the deepest one), or null.</summary>
    public FileSystemSource? FindSource(string path, bool includeRemoving)
    {
        if (string.IsNullOrEmpty(path))
        {
            return null;
        }

        var exact = _sources.FindSourceByDirectory(path, includeRemoving);
        if (exact != null)
        {
            return exact;
        }

        return _sources.GetSources()
            .Where(x => !string.IsNullOrEmpty(x.Directory) && IsUnder(path, x.Directory))
            .OrderByDescending(x => x.Directory.Length)
            .FirstOrDefault();
    }

    /// <summary>Where a file renamed from <paramref name="oldPath"/> to <paramref name="newPath"/> went.</summary>
    public FileIdentity ResolveRename(string oldPath, string newPath)
    {
        var newSource = FindSource(newPath, false);
        var oldSource = FindSource(oldPath, false);
        return new FileIdentity(newPath, newSource, newSource != null && oldSource != null && newSource.Id == oldSource.Id);
    }

    private static bool IsUnder(string path, string directory)
    {
        var folder = Path.TrimEndingDirectorySeparator(directory);
        var comparison = OperatingSystem.IsWindows() ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
        return path.Length > folder.Length
               && path.StartsWith(folder, comparison)
               && (Path.EndsInDirectorySeparator(folder) || path[folder.Length] == '/' || path[folder.Length] == '\\');
    }
}
