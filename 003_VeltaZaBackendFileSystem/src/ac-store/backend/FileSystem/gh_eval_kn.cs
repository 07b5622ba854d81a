using VeltaZa.eval;

/// <summary>
/// The index a source's documents go to (<c>gh_eval_au4</c>): the writer host of the file index.
/// </summary>
internal class gh_eval_kn
{
    public gh_eval_kn(IndexWriterHost index)
    {
        eval_a = index;
    }

    public IndexWriterHost eval_a { get; }
}
