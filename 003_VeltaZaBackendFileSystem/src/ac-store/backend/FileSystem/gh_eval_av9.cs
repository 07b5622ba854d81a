/// <summary>
/// How a file of a source is indexed (<c>gh_eval_awa</c>): the source's id, index version and indexing options.
/// </summary>
internal class gh_eval_av9
{
    public gh_eval_av9(gh_eval_axl source)
    {
        Source = source;
    }

    public gh_eval_axl Source { get; }
}
