using System.Collections.Generic;

/// <summary>
/// The sources (indexed folders) the program knows, at one moment.
/// </summary>
internal class SourceState
{
    private readonly IReadOnlyList<gh_eval_axl> _sources;

    public SourceState(IReadOnlyList<gh_eval_axl> sources)
    {
        _sources = sources ?? [];
    }

    public IReadOnlyList<gh_eval_axl> GetSources()
    {
        return _sources;
    }
}
