/*
 * Defines the contracts for indexed file-system entries: a path, name, directory, extension and
 * entry type, and for files also size and UTC write and access times, plus enums for validation
 * state and drive kind.
 */
using System;
using VeltaZa;

internal enum ValidationState
{
    None = 0,
    Valid = 1,
    Invalid = 2,
}

internal enum StorageDriveType
{
    Unknown = 0,
    NoRootDirectory = 1,
    Removable = 2,
    Fixed = 3,
    Network = 4,
    CDRom = 5,
    Ram = 6,
}

[Flags]
internal enum FileEntryType
{
    None = 0,
    Directory = 1,
    File = 2,
    /// <summary>
    /// Value 3, with both bits set; the next two reuse values 1 and 2.
    /// </summary>
    eval_l2 = Directory | File,
    eval_m2 = Directory,
    eval_n2 = File,
}

internal interface IFileSystemEntry : IPathEntry, IFileDocument
{
    string Name { get; set; }

    string Directory { get; set; }

    string Extension { get; set; }

    FileEntryType FileType { get; set; }
}

internal interface IFileEntry : IFileSystemEntry, IPathEntry, IFileDocument, IFileIndexEntry
{
    new string Path { get; set; }

    long Size { get; set; }

    DateTime LastWriteAtUtc { get; set; }

    DateTime LastAccessAtUtc { get; set; }
}

internal interface IPathEntry
{
    string Path { get; set; }
}
