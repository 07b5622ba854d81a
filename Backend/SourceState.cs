using System.Collections.Generic;
using VeltaZa.Backend.FileSystem;

/// <summary>
/// The sources (indexed folders) the program knows, at one moment.
/// </summary>
internal class SourceState
{
    private readonly IReadOnlyList<FileSystemSource> _sources;

    public SourceState(IReadOnlyList<FileSystemSource> sources)
    {
        _sources = sources ?? [];
    }

    public IReadOnlyList<FileSystemSource> GetSources()
    {
        return _sources;
    }
}
