namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// A query filter: the field it applies to and its terms.
/// </summary>
internal class gh_eval_lp
{
    private readonly string _key;
    private readonly gh_eval_lo[] _terms;

    public gh_eval_lp(string key, gh_eval_lo[] terms)
    {
        _key = key;
        _terms = terms;
    }

    public string GetKey() => _key;

    public gh_eval_lo[] GetTerms() => _terms;
}
