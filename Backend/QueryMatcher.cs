/*
 * Holds a string predicate together with the query's source and transformed text. IsMatch applies
 * the predicate to each text.
 */
using System;


class QueryMatcher
{
    private readonly string _sourceText;

    private readonly string _transformedText;

    private Func<string, bool> _predicate;

    public string SourceText
    {
        get { return _sourceText; }
    }


    public string TransformedText
    {
        get { return _transformedText; }
    }

    /// <summary>
    /// QueryCompiler passes the compiled result's Name as sourceText and its Label as
    /// transformedText.
    /// </summary>
    public QueryMatcher(Func<string, bool> predicate, string sourceText, string transformedText)
    {
        _predicate = predicate;
        _sourceText = sourceText;
        _transformedText = transformedText;
    }

    public bool IsMatch(string text)
    {
        return _predicate(text);
    }
}
