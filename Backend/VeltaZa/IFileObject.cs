using System;

namespace VeltaZa;

/// <summary>
/// A file or folder with its row's id and versions (IFileObject): a row of tz_FileSystem or a file item read from the disk.
/// </summary>
internal interface IFileObject : IFileSystemEntry
{
    string Id { get; }

    int Version { get; }

    int RowVersion { get; }

    string Path { get; }

    long Size { get; }

    DateTime CreatedAtUtc { get; }

    DateTime LastWriteAtUtc { get; }

    DateTime LastAccessAtUtc { get; }

    DateTime SetupAtUtc { get; }
}
