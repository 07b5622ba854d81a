/*
 * Wraps one volume-index record as a file entry. Load, or the node constructor, copies the
 * record's times, indices, size and attributes, together with the parent node list and the base
 * directory. Names, paths and UTC times are then worked out only when a property is first read:
 * Path, Directory, Extension and the two UTC time getters compute their value once and cache it in
 * a field. Path text is built by CombinePath from the parent nodes, or by joining baseDirectory
 * and name when there are none. Reset clears the cached values so an instance can be loaded again.
 */
using Collections.Pooled;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime;
using System.Runtime.CompilerServices;
using VeltaZa.Backend.FileSystem.Implementations.Ntfs;
using VeltaZa.FileSystem.Contracts;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
///     Represents an in-memory file entry that may reference file metadata, a document parser node, or physical file
///     metadata.
/// </summary>
[DebuggerDisplay("Name={Name},Path={Path}")]
class UsnRecordListItem : FileRecordBase, IFileObject, ISourceBound, IIdentifiable, IPathEntry, IFileIndexEntry, IFileEntry, IFileSystemEntry, IFileDocument
{
    /// <summary>
    ///     The directory where the file is located
    /// </summary>
    private string baseDirectory;

    /// <summary>
    ///     Document parser nodes.
    /// </summary>
    private IList<VolumeIndexNode> nodes;

    /// <summary>
    ///     Flags describing the file attributes.
    /// </summary>
    private RecordAttributes attributes;

    /// <summary>
    ///     File metadata.
    /// </summary>
    private NtfsRecordTimes metadata;

    private uint creationTime;

    private uint lastWriteTime;


    private string fileType;


    private int version;

    private int rowVersion;

    /// <summary>
    ///     File name
    /// </summary>
    internal string name;

    private string extension;
    private long size;
    private string path;
    private string directoryPath;
    private DateTime? createdAtUtc;
    private DateTime setupAtUtc;
    private DateTime? lastWriteAtUtc;
    private DateTime lastAccessAtUtc;


    [NonSerialized] private string cachedValue;


    /// <summary>
    /// Copies the loaded state and any caches, and shares the same nodes list instance. fileType,
    /// version, rowVersion, setupAtUtc and lastAccessAtUtc are not copied, so the copy starts with
    /// defaults for them.
    /// </summary>
    internal UsnRecordListItem(UsnRecordListItem source)
    {
        baseDirectory = source.baseDirectory;
        name = source.name;
        path = source.path;
        directoryPath = source.directoryPath;
        nodes = source.nodes;
        extension = source.extension;
        attributes = source.attributes;
        metadata = source.metadata;
        creationTime = source.creationTime;
        lastWriteTime = source.lastWriteTime;
        size = source.size;
        createdAtUtc = source.createdAtUtc;
        lastWriteAtUtc = source.lastWriteAtUtc;
    }


    public UsnRecordListItem(string directory)
    {
        baseDirectory = directory;
    }


    internal UsnRecordListItem(in VolumeIndexNode node, IList<VolumeIndexNode> parentNodes, in string directory)
    {
        name = node.GetName();
        Load(in node, parentNodes, in directory);
    }


    /// <summary>
    /// Overwrites the raw fields but leaves path, directoryPath, extension and the cached UTC times
    /// alone. On a reused instance, Reset must run first, or the getters keep returning the
    /// previous record's values. NodeIndex goes into creationTime and ParentNodeIndex into
    /// lastWriteTime, as written.
    /// </summary>
    internal unsafe void Load(in VolumeIndexNode node, IList<VolumeIndexNode> parentNodes, in string directory)
    {
        MainBlockRecord* ptr;
        baseDirectory = directory;
        nodes = parentNodes;
        name = node.GetName();
        ptr = node.a;
        metadata = ptr->Times;
        creationTime = ptr->NodeIndex;
        lastWriteTime = ptr->ParentNodeIndex;
        size = (long)ptr->Size;
        attributes = ptr->Attributes;
    }


    /// <summary>
    /// Clears names, caches and indices but keeps baseDirectory, attributes, metadata, fileType and
    /// the version counters, so those still hold the last values until overwritten.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Reset()
    {
        name = null;
        nodes = null;
        createdAtUtc = null;
        lastWriteAtUtc = null;
        path = null;
        directoryPath = null;
        extension = null;
        size = 0L;
        creationTime = 0U;
        lastWriteTime = 0U;
    }


    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal UsnRecordListItem Clone()
    {
        return new UsnRecordListItem(this);
    }


    public string GetFileTypeName()
    {
        return fileType;
    }


    public void SetFileTypeName(string value)
    {
        fileType = value;
    }

    # region Properties

    public int Version
    {
        get => version;

        set => version = value;
    }


    public int RowVersion
    {
        get => rowVersion;

        set => rowVersion = value;
    }

    /// <summary>
    ///     File name
    /// </summary>
    public string Name
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]

        get => name;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]

        set => name = value;
    }

    /// <summary>
    ///     Extension
    /// </summary>
    public string Extension
    {
        // Computed once from name: "report.txt" gives ".txt". When name is null, GetExtension
        // returns null, so nothing is cached and each read tries again.
        get => extension ?? (extension = System.IO.Path.GetExtension(name));
        set => extension = value;
    }

    /// <summary>
    ///     File size
    /// </summary>
    public long Size
    {
        get => size;
        set => throw new NotSupportedException();
    }

    /// <summary>
    ///     File path
    /// </summary>
    public string Path
    {
        get => path ?? (path = ComputePath());

        set => path = value;
    }

    /// <summary>
    ///     Directory path.
    /// </summary>
    public string Directory
    {
        // Resolved once. It is baseDirectory when nodes is null or empty, otherwise CombinePath
        // with no file name. Once set, it also changes how Path is built, because ComputePath
        // prefers directoryPath and joins it with Path.Combine.
        get
        {
            if (directoryPath != null)
            {
                return directoryPath;
            }

            if (nodes == null)
            {
                directoryPath = baseDirectory;
                return directoryPath;
            }

            if (nodes.Count != 0)
            {
                directoryPath = CombinePath();
            }
            else
            {
                directoryPath = baseDirectory;
            }

            return directoryPath;
        }

        set => throw new NotSupportedException();
    }


    public FileEntryType FileType
    {
        get
        {
            // Any record with the Directory flag counts as a directory, whatever other flags are
            // set; everything else is a file.
            if (!attributes.HasFlag(RecordAttributes.Directory))
            {
                return FileEntryType.File;
            }

            return FileEntryType.Directory;
        }

        set => throw new NotSupportedException();
    }


    public DateTime CreatedAtUtc
    {
        // metadata.CreationTime is read as a Windows file time (100-nanosecond ticks, UTC) and
        // converted on first read. A value given to the setter replaces the cache until Reset.
        get => createdAtUtc ?? (createdAtUtc = DateTime.FromFileTimeUtc((long)metadata.CreationTime)).Value;

        set => createdAtUtc = value;
    }


    public DateTime SetupAtUtc
    {
        get => setupAtUtc;

        set => setupAtUtc = value;
    }


    public DateTime LastWriteAtUtc
    {
        get
        {
            // Same lazy conversion as CreatedAtUtc, using metadata.LastWriteTime.
            return lastWriteAtUtc ?? (lastWriteAtUtc = DateTime.FromFileTimeUtc((long)metadata.LastWriteTime)).Value;
        }

        set => lastWriteAtUtc = value;
    }


    public DateTime LastAccessAtUtc
    {
        get => lastAccessAtUtc;

        set => lastAccessAtUtc = value;
    }

    #endregion Properties

    private unsafe string CombinePath(string fileName = null)
    {
        int length = 0;
        // Sums name lengths only for nodes whose b is non-zero, the same nodes the append loop
        // writes, to size the pooled builder.
        for (int index = 0; index < nodes.Count; index++)
        {
            if ((nint)nodes[index].b != 0)
            {
                length += nodes[index].a->NameLength;
            }
        }

        // Adds room for baseDirectory and one extra slot per node for the asz written after each
        // name. baseDirectory must not be null here, or reading its Length throws.
        length += baseDirectory.Length + nodes.Count;

        var builder = new PooledStringBuilder(length + fileName?.Length ?? 0);
        builder.eval_f(baseDirectory);

        // Walks from the end of the list to index 0, so the last node is written first. With
        // baseDirectory "C:\", nodes ["docs","user"] and fileName "a.txt", the result is "C:\" +
        // "user" + asz + "docs" + asz + "a.txt".
        for (int index = nodes.Count - 1; index >= 0; index--)
        {
            if ((nint)nodes[index].b != 0)
            {
                VolumeIndexNode node = nodes[index];
                builder.Append(node.GetNameSpan());
                builder.Append(FileSystemInfoReader.asz);
            }
        }

        // A null or empty fileName adds nothing, so the text ends in asz; this is the form
        // Directory stores.
        if (fileName != null && fileName.Length > 0)
        {
            builder.eval_f(fileName);
        }

        return builder.ToString();
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private string ComputePath()
    {
        try
        {
            // A cached directoryPath wins and is joined with Path.Combine, which inserts a
            // separator when needed.
            string text = directoryPath;
            if (text != null)
            {
                return System.IO.Path.Combine(text, name);
            }

            if (nodes != null)
            {
                return nodes.Count != 0 ? CombinePath(name) : baseDirectory + name;
            }

            // Plain concatenation with no separator added. "C:\data\" and "a.txt" give
            // "C:\data\a.txt" only because baseDirectory already ends in one.
            return baseDirectory + name;
        }
        catch (Exception ex)
        {
            // Any exception is printed and then rethrown with throw;, which keeps its original
            // stack trace, so callers of Path still receive it.
            Console.WriteLine(ex);
            throw;
        }
    }

    string IIdentifiable.Id
    {
        // IIdentifiable.Id is answered by FileRecordBase.GetId, not by any field of this class.
        get => base.GetId();
    }
}
