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

    public FilterDefinition[] GetPrefixes() => _prefixes;

    public FilterDefinition[] GetPaths() => _paths;

    public FilterDefinition[] GetNames() => _names;

    public FilterDefinition[] GetPathPatterns() => _pathPatterns;

    public FilterDefinition[] GetNamePatterns() => _namePatterns;

    public FilterDefinition[] GetDirectoryPatterns() => _directoryPatterns;
}
