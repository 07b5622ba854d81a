using VeltaZa.Backend.FileSystem;
using VeltaZa.eval;

/// <summary>
/// Gives the index of a source (<c>SourceIndexTarget</c>); the sources share the one file index.
/// </summary>
internal class SourceIndexProvider
{
    private readonly SourceIndexTarget _index;

    public SourceIndexProvider(IndexWriterHost index)
    {
        _index = new SourceIndexTarget(index);
    }

    public SourceIndexTarget GetIndex(FileSystemSource source) => _index;
}
