/*
 * Records one observed file system change (created, modified, renamed or deleted) with the path,
 * identity and timestamps of the affected item. Callers use the static For* factories. Each
 * factory forwards to the public constructor whose parameters fit that change type, and every
 * constructor checks through Assertion.Assert that it received the change type it is built for.
 * Each constructor reads ApplicationContext.Now() once and uses it for CreatedTimeUtc when none is
 * given. ModifiedTimeUtc takes an explicit value first, then the LastWriteTimeUtc of a held
 * FileSystemInfo, and otherwise that same now. IndexData and NewFileSystemInfo can be set only at
 * construction, while the other properties also have public setters.
 */
using System;
using System.Diagnostics;
using System.IO;
using Priravio.Diagnostics;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// The debugger shows the change type, path and new path with labels; ToString prints the same
/// three values but without the ChangeType= prefix.
/// </summary>
[DebuggerDisplay("ChangeType={ChangeType}, Path={Path}, NewPath={NewPath}")]
internal class FileSystemChange : IFileSystemChange
{
    private long _Id;
    private FilePath _FileId;
    /// <summary>
    /// Identity of the item after a rename; only the Renamed constructor assigns it, so it stays
    /// null for every other change type unless set through the property.
    /// </summary>
    private FileIdentity? _NewFileId;
    private DateTime _CreatedTimeUtc;
    private FileIdentityType _FileIdentityType;
    private DateTime _ModifiedTimeUtc;
    private FileSystemChangeType _ChangeType;
    private string _Path;
    /// <summary>
    /// Assigned only by the Modified-with-index, Renamed and Deleted constructors, and may still be
    /// null for the last two; created changes and modified changes built from a path leave it null.
    /// </summary>
    private readonly IFileSystemIndexData? _IndexData;
    /// <summary>
    /// Information on the item at Path; renames, deletions and changes built from a bare path leave
    /// it null, and the path-based Modified constructor may store a null passed in.
    /// </summary>
    private FileSystemInfo? _FileSystemInfo;
    /// <summary>
    /// Only the Renamed constructor assigns it; for other change types it stays null unless set
    /// through the property.
    /// </summary>
    private string? _NewPath;
    /// <summary>
    /// Information on the item at NewPath after a rename; it is readonly and only the Renamed
    /// constructor assigns it.
    /// </summary>
    private readonly FileSystemInfo? _NewFileSystemInfo;

    [NonSerialized] private string? _SearchText;

    public long Id
    {
        get => _Id;
        set => _Id = value;
    }

    public FilePath FileId
    {
        get => _FileId;
        set => _FileId = value;
    }

    public FileIdentity? NewFileId
    {
        get => _NewFileId;
        set => _NewFileId = value;
    }

    public DateTime CreatedTimeUtc
    {
        get => _CreatedTimeUtc;
        set => _CreatedTimeUtc = value;
    }

    public FileIdentityType FileIdentityType
    {
        get => _FileIdentityType;
        set => _FileIdentityType = value;
    }

    public DateTime ModifiedTimeUtc
    {
        get => _ModifiedTimeUtc;
        set => _ModifiedTimeUtc = value;
    }

    public FileSystemChangeType ChangeType
    {
        get => _ChangeType;
        set => _ChangeType = value;
    }

    public string Path
    {
        get => _Path;
        set => _Path = value;
    }

    public IFileSystemIndexData? IndexData => _IndexData;

    public FileSystemInfo? FileSystemInfo
    {
        get => _FileSystemInfo;
        set => _FileSystemInfo = value;
    }

    public string? NewPath
    {
        get => _NewPath;
        set => _NewPath = value;
    }

    public FileSystemInfo? NewFileSystemInfo => _NewFileSystemInfo;

    /// <summary>
    /// No FileSystemInfo is available here, so when neither timestamp is given, both default to the
    /// same now.
    /// </summary>
    public static FileSystemChange ForCreated(long id,
                                              FilePath fileId,
                                              FileIdentityType fileIdentityType,
                                              string path,
                                              DateTime? modifiedTimeUtc = null,
                                              DateTime? createdTimeUtc = null)
    {
        return new FileSystemChange(id, fileId, fileIdentityType, path, modifiedTimeUtc, createdTimeUtc, FileSystemChangeType.Created);
    }

    /// <summary>
    /// The constructor takes Path from fileSystemInfo.FullName, and ModifiedTimeUtc falls back to
    /// that info's LastWriteTimeUtc.
    /// </summary>
    public static FileSystemChange ForCreated(long id,
                                              FilePath fileId,
                                              FileIdentityType fileIdentityType,
                                              FileSystemInfo fileSystemInfo,
                                              DateTime? modifiedTimeUtc = null,
                                              DateTime? createdTimeUtc = null)
    {
        return new FileSystemChange(id, fileId, fileIdentityType, fileSystemInfo, modifiedTimeUtc, createdTimeUtc, FileSystemChangeType.Created);
    }

    public static FileSystemChange ForModified(long id,
                                               FilePath fileId,
                                               FileIdentityType fileIdentityType,
                                               string path,
                                               DateTime? modifiedTimeUtc = null,
                                               DateTime? createdTimeUtc = null)
    {
        // The cast is needed because an uncast null would fit both this constructor and the
        // Deleted one. Both take a string and then a nullable reference type in the fifth place,
        // so the call would be ambiguous.
        return new FileSystemChange(id, fileId, fileIdentityType, path, (FileSystemInfo?)null, modifiedTimeUtc, createdTimeUtc, FileSystemChangeType.Modified);
    }

    public static FileSystemChange ForModified(long id,
                                               FilePath fileId,
                                               FileIdentityType fileIdentityType,
                                               FileSystemInfo fileSystemInfo,
                                               DateTime? modifiedTimeUtc = null,
                                               DateTime? createdTimeUtc = null)
    {
        // Passing fileSystemInfo.FullName as the path makes the constructor's check that path
        // equals FullName hold by construction.
        return new FileSystemChange(id, fileId, fileIdentityType, fileSystemInfo.FullName, fileSystemInfo, modifiedTimeUtc, createdTimeUtc, FileSystemChangeType.Modified);
    }

    public static FileSystemChange ForModified(long id,
                                               FilePath fileId,
                                               FileIdentityType fileIdentityType,
                                               IFileSystemIndexData indexData,
                                               FileSystemInfo fileSystemInfo,
                                               DateTime? modifiedTimeUtc = null,
                                               DateTime? createdTimeUtc = null)
    {
        // The constructor takes Path from indexData.Path and compares it with
        // fileSystemInfo.FullName using ordinal string ==. An index path that differs only in
        // letter case, such as a lower-case drive letter, fails that check.
        return new FileSystemChange(id, fileId, fileIdentityType, indexData, fileSystemInfo, modifiedTimeUtc, createdTimeUtc, FileSystemChangeType.Modified);
    }

    public static FileSystemChange ForRenamed(long id,
                                              FilePath fileId,
                                              FileIdentity? newFileId,
                                              FileIdentityType fileIdentityType,
                                              string path,
                                              string newPath,
                                              FileSystemInfo newFileSystemInfo,
                                              DateTime? modifiedTimeUtc = null,
                                              DateTime? createdTimeUtc = null)
    {
        // This overload passes null index data; the other Renamed factory forwards the given index
        // data unchanged.
        return new FileSystemChange(id, fileId, newFileId, fileIdentityType, path, null, newPath, newFileSystemInfo, modifiedTimeUtc, createdTimeUtc, FileSystemChangeType.Renamed);
    }

    public static FileSystemChange ForRenamed(long id,
                                              FilePath fileId,
                                              FileIdentity? newFileId,
                                              FileIdentityType fileIdentityType,
                                              string path,
                                              IFileSystemIndexData? indexData,
                                              string newPath,
                                              FileSystemInfo newFileSystemInfo,
                                              DateTime? modifiedTimeUtc = null,
                                              DateTime? createdTimeUtc = null)
    {
        return new FileSystemChange(id, fileId, newFileId, fileIdentityType, path, indexData, newPath, newFileSystemInfo, modifiedTimeUtc, createdTimeUtc, FileSystemChangeType.Renamed);
    }

    public static FileSystemChange ForDeleted(long id,
                                              FilePath fileId,
                                              FileIdentityType fileIdentityType,
                                              string path,
                                              IFileSystemIndexData? indexData = null,
                                              DateTime? modifiedTimeUtc = null,
                                              DateTime? createdTimeUtc = null)
    {
        // indexData defaults to null. Its static type IFileSystemIndexData? steers this call to
        // the Deleted constructor rather than the path-plus-FileSystemInfo one.
        return new FileSystemChange(id, fileId, fileIdentityType, path, indexData, modifiedTimeUtc, createdTimeUtc, FileSystemChangeType.Deleted);
    }

    public FileSystemChange(long                 id,
                            FilePath             fileId,
                            FileIdentityType     fileIdentityType,
                            FileSystemInfo       fileSystemInfo,
                            DateTime?            modifiedTimeUtc = null,
                            DateTime?            createdTimeUtc  = null,
                            FileSystemChangeType changeType      = FileSystemChangeType.Created)
    {
        // The changeType parameter is fixed in practice: any value but Created fails this check,
        // and the For* factories always pass the matching type.
        Assertion.Assert(changeType == FileSystemChangeType.Created);
        Id               = id;
        FileId           = fileId;
        FileIdentityType = fileIdentityType;
        ChangeType       = changeType;
        Path             = fileSystemInfo.FullName;
        FileSystemInfo   = fileSystemInfo;
        // When no modifiedTimeUtc is given, ModifiedTimeUtc comes from the item's last write time
        // instead of now, so the two timestamps can differ.
        var now = ApplicationContext.Now();
        CreatedTimeUtc   = createdTimeUtc ?? now;
        ModifiedTimeUtc  = modifiedTimeUtc ?? fileSystemInfo.LastWriteTimeUtc;
    }

    public FileSystemChange(long                 id,
                            FilePath             fileId,
                            FileIdentityType     fileIdentityType,
                            string               path,
                            DateTime?            modifiedTimeUtc = null,
                            DateTime?            createdTimeUtc  = null,
                            FileSystemChangeType changeType      = FileSystemChangeType.Created)
    {
        Assertion.Assert(changeType == FileSystemChangeType.Created);
        Id               = id;
        FileId           = fileId;
        FileIdentityType = fileIdentityType;
        ChangeType       = changeType;
        Path             = path;
        // Both defaults use this single now, so a change built with neither timestamp has
        // CreatedTimeUtc exactly equal to ModifiedTimeUtc.
        var now = ApplicationContext.Now();
        CreatedTimeUtc   = createdTimeUtc ?? now;
        ModifiedTimeUtc  = modifiedTimeUtc ?? now;
    }

    public FileSystemChange(long                 id,
                            FilePath             fileId,
                            FileIdentityType     fileIdentityType,
                            IFileSystemIndexData indexData,
                            FileSystemInfo       fileSystemInfo,
                            DateTime?            modifiedTimeUtc = null,
                            DateTime?            createdTimeUtc  = null,
                            FileSystemChangeType changeType      = FileSystemChangeType.Modified)
    {
        // Path comes from the index data, not from the FileSystemInfo; the second assertion
        // requires the two to match exactly.
        var path = indexData.Path;
        Assertion.Assert(changeType == FileSystemChangeType.Modified);
        Assertion.Assert(path == fileSystemInfo.FullName);

        Id               = id;
        FileId           = fileId;
        FileIdentityType = fileIdentityType;
        FileSystemInfo   = fileSystemInfo;
        ChangeType       = changeType;
        _IndexData       = indexData;
        Path             = path;
        var now = ApplicationContext.Now();
        CreatedTimeUtc   = createdTimeUtc ?? now;
        ModifiedTimeUtc  = modifiedTimeUtc ?? fileSystemInfo.LastWriteTimeUtc;
    }

    public FileSystemChange(long                 id,
                            FilePath             fileId,
                            FileIdentityType     fileIdentityType,
                            string               path,
                            FileSystemInfo?      fileSystemInfo,
                            DateTime?            modifiedTimeUtc = null,
                            DateTime?            createdTimeUtc  = null,
                            FileSystemChangeType changeType      = FileSystemChangeType.Modified)
    {
        Assertion.Assert(changeType == FileSystemChangeType.Modified);
        // The path check runs only when info is supplied, because ForModified with a bare path
        // passes null here.
        if (fileSystemInfo != null)
        {
            Assertion.Assert(path == fileSystemInfo.FullName);
        }

        Id               = id;
        FileId           = fileId;
        FileIdentityType = fileIdentityType;
        FileSystemInfo   = fileSystemInfo;
        ChangeType       = changeType;
        Path             = path;
        var now = ApplicationContext.Now();
        CreatedTimeUtc   = createdTimeUtc ?? now;
        // Example of the fallback chain: with no modifiedTimeUtc and null info the result is now;
        // with info present it is info.LastWriteTimeUtc; an explicit value always wins.
        ModifiedTimeUtc  = modifiedTimeUtc ?? fileSystemInfo?.LastWriteTimeUtc ?? now;
    }

    public FileSystemChange(long                  id,
                            FilePath              fileId,
                            FileIdentity?         newFileId,
                            FileIdentityType      fileIdentityType,
                            string                path,
                            IFileSystemIndexData? indexData,
                            string                newPath,
                            FileSystemInfo        newFileSystemInfo,
                            DateTime?             modifiedTimeUtc = null,
                            DateTime?             createdTimeUtc  = null,
                            FileSystemChangeType  changeType      = FileSystemChangeType.Renamed)
    {
        // Only Renamed passes this check, and the factories always supply it.
        Assertion.Assert(changeType == FileSystemChangeType.Renamed);

        Id                 = id;
        FileId             = fileId;
        NewFileId          = newFileId;
        FileIdentityType   = fileIdentityType;
        ChangeType         = changeType;
        // FileSystemInfo stays null for renames. Path keeps the old location, while NewPath and
        // _NewFileSystemInfo describe the new one, and that new info also supplies the default
        // ModifiedTimeUtc.
        Path               = path;
        NewPath            = newPath;
        _IndexData         = indexData;
        _NewFileSystemInfo = newFileSystemInfo;
        var now = ApplicationContext.Now();
        CreatedTimeUtc     = createdTimeUtc ?? now;
        ModifiedTimeUtc    = modifiedTimeUtc ?? newFileSystemInfo.LastWriteTimeUtc;
    }

    public FileSystemChange(long                  id,
                            FilePath              fileId,
                            FileIdentityType      fileIdentityType,
                            string                path,
                            IFileSystemIndexData? indexData,
                            DateTime?             modifiedTimeUtc = null,
                            DateTime?             createdTimeUtc  = null,
                            FileSystemChangeType  changeType      = FileSystemChangeType.Deleted)
    {
        // Only Deleted passes this check, and ForDeleted always supplies it.
        Assertion.Assert(changeType == FileSystemChangeType.Deleted);
        Id               = id;
        FileId           = fileId;
        FileIdentityType = fileIdentityType;
        ChangeType       = changeType;
        _IndexData       = indexData;
        Path             = path;
        // A deleted item has no FileSystemInfo to read, so ModifiedTimeUtc defaults to the same
        // now as CreatedTimeUtc.
        var now = ApplicationContext.Now();
        CreatedTimeUtc   = createdTimeUtc ?? now;
        ModifiedTimeUtc  = modifiedTimeUtc ?? now;
    }

    public override string ToString()
    {
        // For any change but a rename NewPath is normally null and prints as empty, giving for
        // example "Deleted, Path=x, NewPath=".
        return $"{ChangeType}, Path={Path}, NewPath={NewPath}";
    }
}
