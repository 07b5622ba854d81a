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
        get { return Query.IsValid && !Query.IsSpecialQuery; } // QueryTokenExtensions.IsPlainSearchable (gh_c22_f1.cs)
    }


    public bool HasPrefix
    {
        get { return Query.HasToken25; }
    }


    public bool HasWildcard
    {
        get { return Query.HasToken24; }
    }


    public bool HasPhrase
    {
        get { return Query.HasToken17Or18; }
    }


    public string NormalizedText
    {
        get { return Query.Text; }
    }

    public void Dispose()
    {
        Query?.Dispose();
    }
}
