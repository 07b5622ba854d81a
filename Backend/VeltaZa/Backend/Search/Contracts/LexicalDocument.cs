namespace VeltaZa.Backend.Search.Contracts;

/// <summary>
/// A document of the local file index: the file it stands for, its score, the engine that found it and its document number.
/// </summary>
internal class LexicalDocument
{
    private readonly int? _documentId;
    private readonly LexicalDocumentMetadata? _metadata;

    public LexicalDocument(object target, float score, string? from, int? documentId, LexicalDocumentMetadata? metadata = null)
    {
        Target = target;
        Score = score;
        From = from;
        _documentId = documentId;
        _metadata = metadata;
    }

    public object Target { get; }

    public float Score { get; }

    public string? From { get; }

    public int? GetLexicalDocumentId()
    {
        return _documentId;
    }

    public LexicalDocumentMetadata? GetMetadata()
    {
        return _metadata;
    }
}
