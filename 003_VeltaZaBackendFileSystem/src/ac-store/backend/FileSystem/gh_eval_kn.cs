/// <summary>
/// The index a source's documents go to (<c>gh_eval_au4</c>): the writer host of the file index.
/// </summary>
internal class gh_eval_kn
{
    public gh_eval_kn(gh_eval_pa index)
    {
        eval_a = index;
    }

    public gh_eval_pa eval_a { get; }
}
