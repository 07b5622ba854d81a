using Lucene.Net.Documents;

namespace Study.SearchEngine.Indexing
{
    /// <summary>
    /// The Lucene document of a file and the payload of the record it was mapped from.
    /// </summary>
    internal class MappedDocument
    {
        public MappedDocument(Document document, object payload)
        {
            Document = document;
            Payload = payload;
        }

        public Document Document { get; }

        public object Payload { get; }
    }
}
