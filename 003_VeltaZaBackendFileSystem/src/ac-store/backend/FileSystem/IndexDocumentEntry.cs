using Lucene.Net.Documents;

/// <summary>
/// A file's entry in the file index (<c>FileIndexEntryStore</c>): its document's number in the index reader (a search hit's
/// match, FileSearchResult.MatchIndex) and its document.
/// </summary>
internal readonly struct IndexDocumentEntry
{
    public IndexDocumentEntry(int doc, Document document)
    {
        eval_a = doc;
        eval_b = document;
    }

    public readonly int eval_a;

    public readonly Document eval_b;
}
