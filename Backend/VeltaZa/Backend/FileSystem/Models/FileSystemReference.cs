using System;
using VeltaZa.Core.Domains.Nodes;

namespace VeltaZa.Backend.FileSystem.Models;

/// <summary>
/// Reference to a file system together with its path and node id
/// </summary>
internal class FileSystemReference
{
    /// <summary>
    /// Reference to a file system
    /// </summary>
    /// <param name="fileSystem"></param>
    public FileSystemReference(IFileSystem fileSystem)
    {
        FileSystem = fileSystem;
        // Id stays null for file systems that are not storage nodes.
        if (fileSystem is StorageNode node)
        {
            Id = node.Id;
        }
        // Path is copied once here, so later changes to the file system's path are not reflected.
        Path = fileSystem.Path;
    }

    /// <summary>
    /// File system
    /// </summary>
    public IFileSystem FileSystem { get; set; }

    /// <summary>
    /// File system path
    /// </summary>
    public string Path { get; set; }

    /// <summary>
    /// Node id, when the file system is a storage node
    /// </summary>
    public string Id { get; set; }
}

/// <summary>
/// File system to be scanned, with an optional scan mode
/// </summary>
internal class FileSystemScanTarget : FileSystemReference
{
    /// <summary>
    /// File system to be scanned
    /// </summary>
    /// <param name="fileSystem"></param>
    /// <param name="mode"></param>
    public FileSystemScanTarget(IFileSystem fileSystem, ScanMode? mode = default)
        : base(fileSystem)
    {
        if (fileSystem == null)
        {
            throw new ArgumentNullException(nameof(fileSystem));
        }
        // A null Mode means no scan mode was given.
        Mode = mode;
    }

    /// <summary>
    /// Scan mode
    /// </summary>
    public ScanMode? Mode { get; set; }
}
