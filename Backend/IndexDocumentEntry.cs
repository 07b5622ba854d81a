using Lucene.Net.Documents;

/// <summary>
/// A file's entry in the file index (<c>FileIndexEntryStore</c>): its document's number in the index reader (a search hit's
/// match, FileSearchResult.MatchIndex) and its document.
/// </summary>
internal readonly struct IndexDocumentEntry
{
    public IndexDocumentEntry(int doc, Document document)
    {
        Doc = doc;
        Document = document;
    }

    public readonly int Doc;

    public readonly Document Document;
}
