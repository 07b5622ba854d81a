namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// How often one path changed lately (<c>ChangeCounter</c>), kept by the watcher's ignore check <see cref="FileSystemChangeIgnoreRules"/>.
/// </summary>
internal sealed class ChangeCounter
{
    public uint Count;
}
