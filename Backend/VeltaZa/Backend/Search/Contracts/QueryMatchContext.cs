namespace VeltaZa.Backend.Search.Contracts;

/// <summary>
/// A part of a query offered to the searches that may answer it: its kind and its keyword.
/// </summary>
internal class QueryMatchContext
{
    public QueryKind Kind { get; set; }

    public SemanticTaggingMatchSet? Keyword { get; set; }
}
