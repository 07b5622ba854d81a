using VeltaZa.Backend.FileSystem;
using VeltaZa.eval;

/// <summary>
/// Gives the index of a source (<c>gh_eval_kn</c>); the sources share the one file index.
/// </summary>
internal class gh_eval_au4
{
    private readonly gh_eval_kn _index;

    public gh_eval_au4(IndexWriterHost index)
    {
        _index = new gh_eval_kn(index);
    }

    public gh_eval_kn eval_a(FileSystemSource source) => _index;
}
