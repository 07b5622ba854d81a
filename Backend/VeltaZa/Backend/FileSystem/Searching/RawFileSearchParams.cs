/*
 * Bundles a parsed query, a filter array and search context options into one object; the options
 * are fixed once constructed, while the query and filters can be replaced later through their
 * setters.
 */
using VeltaZa.FileSystem.Searching;

namespace VeltaZa.Backend.FileSystem.Searching;

/// <summary>
/// File search parameters (raw).
/// </summary>
internal class RawFileSearchParams
{
    private readonly SearchContextOptions _options;
    private VeltaZa.Common.QueryLanguage.ParsedQuery _query;
    private gh_eval_arm[] _filters;

    /// <summary>
    /// Stores the three arguments as given, with no null checks, so any of them may be null.
    /// </summary>
    public RawFileSearchParams(VeltaZa.Common.QueryLanguage.ParsedQuery query, gh_eval_arm[] filters, SearchContextOptions options)
    {
        Query = query;
        Filters = filters;
        _options = options;
    }

    public VeltaZa.Common.QueryLanguage.ParsedQuery Query
    {
        get
        {
            return _query;
        }

        set
        {
            _query = value;
        }
    }

    public SearchContextOptions Options
    {
        get
        {
            return _options;
        }
    }

    public gh_eval_arm[] Filters
    {
        get
        {
            return _filters;
        }

        set
        {
            _filters = value;
        }
    }
}
