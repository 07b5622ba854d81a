using VeltaZa.Backend.Search.Query;

namespace VeltaZa.Backend.Search.Contracts;

/// <summary>
/// A semantic text search request.
/// </summary>
internal class QueryRequest
{
    public KeywordGroup QueryText { get; set; }

    public QueryMode QueryMode { get; set; }

    /// <summary>Marks the keywords in the spans found.</summary>
    public bool Highlight { get; set; }

    /// <summary>Files searched besides the stored spans (the forced query embeds those not stored yet).</summary>
    public string[] KnowledgeIds { get; set; } = [];
}
