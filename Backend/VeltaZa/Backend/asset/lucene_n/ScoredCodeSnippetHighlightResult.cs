namespace VeltaZa.Backend.asset.lucene_n;

/// <summary>
/// Identifies a code file snippet result by file and document
/// </summary>
internal class ScoredCodeSnippetHighlightResult
{
    public ScoredCodeSnippetHighlightResult(string fileId, int? lexicalDocumentId)
    {
        FileId = fileId;
        LexicalDocumentId = lexicalDocumentId;
    }

    public string FileId { get; set; }
    /// <summary>
    /// Nullable: a result may carry only FileId, without a lexical document id.
    /// </summary>
    public int? LexicalDocumentId { get; set; }
}
