/*
 * Pairs a parsed query with the matcher built from it and exposes flags read directly from the
 * parsed query. Disposing it disposes only the parsed query; the matcher is kept as given and may
 * be null.
 */
using System;

class CompiledQuery : IDisposable
{
    private readonly VeltaZa.QueryLanguage.ParsedQuery _query;


    private readonly QueryMatcher _matcher;

    public CompiledQuery(VeltaZa.QueryLanguage.ParsedQuery query, QueryMatcher matcher)
    {
        _query = query;
        _matcher = matcher;
    }


    public VeltaZa.QueryLanguage.ParsedQuery Query
    {
        get { return _query; }
    }


    public QueryMatcher Matcher
    {
        get { return _matcher; }
    }


    /// <summary>
    /// True only when the query is valid and is not a special query.
    /// </summary>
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
        // The null-conditional call lets disposal proceed when the instance was built with a null
        // query.
        Query?.Dispose();
    }
}
