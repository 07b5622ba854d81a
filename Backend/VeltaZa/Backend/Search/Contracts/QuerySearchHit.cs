namespace VeltaZa.Backend.Search.Contracts;

/// <summary>
/// A file found by one part of a query: its score, the engine that found it, its index document and why it matched.
/// </summary>
internal class QuerySearchHit
{
    public required string FileId { get; set; }

    public float Score { get; set; }

    public string? From { get; set; }

    public int? LexicalDocumentId { get; set; }

    public SearchEvidence[]? Evidences { get; set; }
}
