using System;
using System.Diagnostics;
using System.IO;
using VeltaZa.Backend.FileSystem.Domain.Enums;
using VeltaZa.Backend.FileSystem.Helpers;

namespace VeltaZa.Backend.FileSystem.Domain.Entities;

/// <summary>Represents a single file or directory.</summary>
[DebuggerDisplay("Id={Id},Name={Name},Directory={Directory},Version={Version}")]
[PersistentEntity]
internal class FileSystemEntry : IFileSystemEntry, IFileSystemObject, IVersionedEntity, IHasPath, IHasCreationTime, IFileObject, IFileSystemItem, IDirectoryObject
{
    private readonly FileSystemInfo? _fsi = null;
    
    public FileSystemEntry() { }

    /// <summary>Constructs a minimal entry with only the identifier and name populated.</summary>
    public FileSystemEntry(string id, string name)
    {
        // Directory stays null here, so Path falls back to Name alone.
        Id = id;
        Name = name;
    }

    /// <summary>Constructs a fully populated entry by reading metadata from a <see cref="FileSystemInfo"/> instance.</summary>
    /// <param name="fsi">The file system entry to read metadata from.</param>
    /// <exception cref="ArgumentNullException">Thrown when <paramref name="fsi"/> is <see langword="null"/>.</exception>
    public FileSystemEntry(FileSystemInfo fsi)
    {
        _fsi = fsi ?? throw new ArgumentNullException(nameof(fsi));
        
        // some fast shorthands
        bool isFile = fsi is FileInfo;
        // FileInfo maps to File and anything else to Directory.
        FileKind fk = isFile ? FileKind.File : FileKind.Directory;

        Name = fsi.Name;
        // FullName minus the trailing Name keeps the separator, so "/data/a.txt" with Name "a.txt"
        // gives "/data/".
        Directory = fsi.FullName[..^fsi.Name.Length];
        Path = fsi.FullName;
        // This records when the entry was built, not a file system timestamp.
        SetupAtUtc = DateTime.UtcNow;
        // A missing extension is stored as null, never as an empty string.
        Extension = string.IsNullOrEmpty(fsi.Extension) ? null : fsi.Extension; // shorthand for Length==0
        CreatedAtUtc = fsi.CreationTimeUtc;
        LastWriteAtUtc = fsi.LastWriteTimeUtc;
        LastAccessAtUtc = fsi.LastAccessTimeUtc;
        FileType = fk;
        // Directories always report 0; the cast only runs when fsi is a FileInfo, so it cannot
        // yield null.
        Size = fk == FileKind.Directory ? 0 : (fsi as FileInfo)!.Length;
    }
    
    /// <summary>Copy constructor. Creates a new entry by copying all scalar fields from <paramref name="fileSystemObject"/>.</summary>
    /// <param name="fileSystemObject">The entry to copy metadata from.</param>
    public FileSystemEntry(IFileSystemEntry fileSystemObject)
    {
        // Id, Version and RowVersion are copied so the copy keeps the source's identity and
        // version values; _fsi is not copied.
        Id = fileSystemObject.Id;
        Version = fileSystemObject.Version;
        RowVersion = fileSystemObject.RowVersion;

        Path = fileSystemObject.Path;
        Directory = fileSystemObject.Directory;
        Name = fileSystemObject.Name;
        Extension = fileSystemObject.Extension;
        FileType = fileSystemObject.FileType;

        CreatedAtUtc = fileSystemObject.CreatedAtUtc;
        LastAccessAtUtc = fileSystemObject.LastAccessAtUtc;
        LastWriteAtUtc = fileSystemObject.LastWriteAtUtc;
        SetupAtUtc = fileSystemObject.SetupAtUtc;
        Size = fileSystemObject.Size;
    }
    /// <inheritdoc/>
    public string Id { get; set { field = value; } } = null!;
    /// <inheritdoc/>
    public string Name { get; set { field = value; } } = null!;
    /// <inheritdoc/>
    public int Version { get; set { field = value; } }
    /// <inheritdoc/>
    public int RowVersion { get; set { field = value; } }
    /// <inheritdoc/>
    public string Directory { get; set { field = value; } } = null!;
    /// <inheritdoc/>
    public string Path
    {
        // evaluate lazily     
        // if not initialized set by parent directory and name  
        get => field ??= Directory != null ? System.IO.Path.Combine(Directory, Name) : Name;
        // Assigning null makes the next read rebuild the path from Directory and Name.
        set { field = value; }
    }

    /// <inheritdoc/>
    public string? Extension { get; set { field = value; } }
    /// <inheritdoc/>
    public long Size { get; set { field = value; } }
    /// <inheritdoc/>
    public FileKind FileType { get; set { field = value; } }
    /// <inheritdoc/>
    public DateTime CreatedAtUtc { get; set { field = value; } }
    /// <inheritdoc/>
    public DateTime SetupAtUtc { get; set { field = value; } }
    /// <inheritdoc/>
    public DateTime LastWriteAtUtc { get; set { field = value; } }
    /// <inheritdoc/>
    public DateTime LastAccessAtUtc { get; set { field = value; } }
}
