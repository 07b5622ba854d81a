namespace VeltaZa.Backend.Search.Query;

/// <summary>
/// A semantic query: its text and the files (knowledge items) it must include.
/// </summary>
internal class VeltaZaSemanticQuery
{
    public string QueryText { get; set; }

    public string[] KnowledgeIds { get; set; } = [];
}
