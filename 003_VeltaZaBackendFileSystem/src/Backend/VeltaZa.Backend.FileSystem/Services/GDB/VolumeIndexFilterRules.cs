using VeltaZa.Backend.FileSystem.Eval;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// The filter rules a volume index applies to its paths: path prefixes, exact paths and names, and path, name and
/// folder patterns.
/// </summary>
internal class VolumeIndexFilterRules
{
    private readonly FilterDefinition[] _prefixes;
    private readonly FilterDefinition[] _paths;
    private readonly FilterDefinition[] _names;
    private readonly FilterDefinition[] _pathPatterns;
    private readonly FilterDefinition[] _namePatterns;
    private readonly FilterDefinition[] _directoryPatterns;

    public VolumeIndexFilterRules(FilterDefinition[] prefixes, FilterDefinition[] paths, FilterDefinition[] names, FilterDefinition[] pathPatterns,
        FilterDefinition[] namePatterns, FilterDefinition[] directoryPatterns)
    {
        _prefixes = prefixes;
        _paths = paths;
        _names = names;
        _pathPatterns = pathPatterns;
        _namePatterns = namePatterns;
        _directoryPatterns = directoryPatterns;
    }

    public FilterDefinition[] eval_g() => _prefixes;

    public FilterDefinition[] eval_h() => _paths;

    public FilterDefinition[] eval_i() => _names;

    public FilterDefinition[] eval_j() => _pathPatterns;

    public FilterDefinition[] eval_k() => _namePatterns;

    public FilterDefinition[] eval_l() => _directoryPatterns;
}
