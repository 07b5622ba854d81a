using System.IO;
using VeltaZa.Core.Domains.Nodes;

namespace VeltaZa.Backend.FileSystem.Models;

/// <summary>
/// Builds file system paths
/// </summary>
internal class FileSystemLocations
{
    /// <summary>
    /// Path of a referenced file system
    /// </summary>
    public static FileSystemPath From(FileSystemReference reference)
    {
        // Uses the reference's stored Path, copied when the reference was built and settable
        // since, not the file system's current path.
        return new FileSystemPath(reference.FileSystem, reference.Path);
    }

    /// <summary>
    /// Path inside a storage node
    /// </summary>
    public static FileSystemPath From(StorageNode node, string path)
    {
        return new FileSystemPath(node, path);
    }

    /// <summary>
    /// File or directory inside a storage node
    /// </summary>
    public static FileSystemPath From(StorageNode node, FileSystemInfo info)
    {
        return new FileSystemPath(node, info);
    }
}
