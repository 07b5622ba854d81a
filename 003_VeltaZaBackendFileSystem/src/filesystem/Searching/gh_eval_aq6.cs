using VeltaZa.FileSystem.Searching;

namespace VeltaZa.Backend.FileSystem.Searching;

/// <summary>
/// File search parameters (raw).
/// </summary>
internal class RawFileSearchParams
{
    private readonly gh_eval_ark _options;
    private gh_eval_j0 _query;
    private gh_eval_arm[] _filters;

    public RawFileSearchParams(gh_eval_j0 query, gh_eval_arm[] filters, gh_eval_ark options)
    {
        Query = query;
        Filters = filters;
        _options = options;
    }

    public gh_eval_j0 Query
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

    public gh_eval_ark Options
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
