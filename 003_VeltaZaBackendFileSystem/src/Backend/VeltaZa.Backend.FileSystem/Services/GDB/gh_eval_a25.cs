namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// The filter rules a volume index applies to its paths: path prefixes, exact paths and names, and path, name and
/// folder patterns.
/// </summary>
internal class gh_eval_a25
{
    private readonly gh_eval_a24[] _prefixes;
    private readonly gh_eval_a24[] _paths;
    private readonly gh_eval_a24[] _names;
    private readonly gh_eval_a24[] _pathPatterns;
    private readonly gh_eval_a24[] _namePatterns;
    private readonly gh_eval_a24[] _directoryPatterns;

    public gh_eval_a25(gh_eval_a24[] prefixes, gh_eval_a24[] paths, gh_eval_a24[] names, gh_eval_a24[] pathPatterns,
        gh_eval_a24[] namePatterns, gh_eval_a24[] directoryPatterns)
    {
        _prefixes = prefixes;
        _paths = paths;
        _names = names;
        _pathPatterns = pathPatterns;
        _namePatterns = namePatterns;
        _directoryPatterns = directoryPatterns;
    }

    public gh_eval_a24[] eval_g() => _prefixes;

    public gh_eval_a24[] eval_h() => _paths;

    public gh_eval_a24[] eval_i() => _names;

    public gh_eval_a24[] eval_j() => _pathPatterns;

    public gh_eval_a24[] eval_k() => _namePatterns;

    public gh_eval_a24[] eval_l() => _directoryPatterns;
}
