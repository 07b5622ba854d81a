namespace VeltaZa.Backend.Search.Contracts;

/// <summary>
/// What is known of an index document's match: the evidences that it matched.
/// </summary>
internal class LexicalDocumentMetadata
{
    public SearchEvidence[]? Evidences { get; set; }
}
