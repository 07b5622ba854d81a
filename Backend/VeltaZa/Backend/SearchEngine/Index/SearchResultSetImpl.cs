/*
 * Two small value types pair a Lucene Document with its document number. DocumentAndScore also
 * carries a score, which is 0 when the caller omits it.
 */
using System.Diagnostics;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using Lucene.Net.Search;

namespace VeltaZa.Backend.SearchEngine.Index;

internal struct IndexedDocument
{
    public readonly Document Document;
    public readonly int Doc;

    public IndexedDocument(Document document, int doc)
    {
        Document = document;
        Doc = doc;
    }
}

[DebuggerDisplay("Document={Document}")]
internal readonly struct DocumentAndScore
{
    public readonly int Doc;
    public readonly Document Document;
    public readonly float Score;

    public DocumentAndScore(int doc, Document document, float score = default)
    {
        Doc = doc;
        Document = document;
        Score = score;
    }
}
