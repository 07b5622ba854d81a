using System;

class CompiledQuery : IDisposable
{
    private readonly gh_eval_agr _query;


    private readonly QueryMatcher _matcher;

    public CompiledQuery(gh_eval_agr query, QueryMatcher matcher)
    {
        _query = query;
        _matcher = matcher;
    }


    public gh_eval_agr Query
    {
        get { return _query; }
    }


    public QueryMatcher Matcher
    {
        get { return _matcher; }
    }


    public bool IsSimple
    {
        get { return gh_eval_f1.eval_b(Query); }
    }


    public bool HasPrefix
    {
        get { return Query.eval_s(); }
    }


    public bool HasWildcard
    {
        get { return Query.eval_r(); }
    }


    public bool HasPhrase
    {
        get { return Query.eval_q(); }
    }


    public string NormalizedText
    {
        get { return Query.eval_p(); }
    }

    public void Dispose()
    {
        Query?.Dispose();
    }
}
