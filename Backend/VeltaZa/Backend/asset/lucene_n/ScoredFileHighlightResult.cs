/*
 * Carries one file's highlight score, origin and path.
 */
namespace VeltaZa.Backend.asset.lucene_n;

/// <summary>
/// Scored result for a specific file
/// </summary>
internal class ScoredFileHighlightResult
{
    public string FileId { get; set; }
    public int? LexicalDocumentId { get; set; }

    /// <summary>
    /// Obsolete alias: reading or writing DocumentId goes straight to LexicalDocumentId, so both
    /// always hold the same value.
    /// </summary>
    [Obsolete]
    public int? DocumentId
    {
        get => LexicalDocumentId;
        set => LexicalDocumentId = value;
    }

    public float Score { get; set; }
    public string? From { get; set; }
    public string? Path { get; set; }
}
