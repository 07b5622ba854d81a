namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// Where a renamed file went (<c>FileIdentity</c>): its new path and the source (indexed folder) that holds it, if any.
/// <see cref="PathSourceResolver"/> makes it from the old and the new path.
/// </summary>
internal sealed class FileIdentity
{
    public FileIdentity(string path, FileSystemSource? source, bool sameSource)
    {
        Path = path;
        Source = source;
        SameSource = sameSource;
    }

    public string Path { get; }

    public FileSystemSource? Source { get; }

    /// <summary>Whether the old path was in the same source (a rename inside it) rather than moved in from elsewhere.</summary>
    public bool SameSource { get; }
}
