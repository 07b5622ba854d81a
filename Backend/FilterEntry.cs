using System.IO;

/// <summary>
/// A file or folder as the filter rules see it (<c>FilterEntry</c>): its kind <see cref="Kind"/>, path, name, folder and size.
/// </summary>
internal readonly struct FilterEntry
{
    public readonly FileEntryType Kind;

    private readonly string _path;

    private readonly long? _size;

    public FilterEntry(FileSystemInfo info)
    {
        Kind = info is DirectoryInfo ? FileEntryType.Directory : FileEntryType.File;
        _path = info.FullName;
        _size = info is FileInfo file && file.Exists ? file.Length : null;
    }

    public FilterEntry(FileEntryType kind, string path)
    {
        Kind = kind;
        _path = path;
        _size = null;
    }

    /// <summary>The size of a file, when known.</summary>
    public long? GetSize() => _size;

    /// <summary>The name (last path segment).</summary>
    public string GetName() => Path.GetFileName(_path.TrimEnd('/', '\\'));

    /// <summary>The name (last path segment), as the name rules match it.</summary>
    public string GetMatchName() => GetName();

    /// <summary>The folder the entry is in.</summary>
    public string GetDirectory() => Path.GetDirectoryName(_path.TrimEnd('/', '\\'));

    /// <summary>The full path.</summary>
    public string GetPath() => _path;
}
