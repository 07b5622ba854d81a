namespace Study.SearchEngine.Indexing
{
    /// <summary>
    /// One file to index: its record, the source it belongs to, how its fields are stored, what recognition found in it and
    /// its text; the payload travels with the mapped document.
    /// </summary>
    internal class FileSystemRecord<T> where T : ILuceneRecord
    {
        public FileSystemRecord(T record, string sourceId, IndexingFieldOptions options, string content = null, FileRecognition recognition = null, object payload = null)
        {
            Record = record;
            SourceId = sourceId;
            Options = options;
            Content = content;
            Recognition = recognition;
            Payload = payload;
        }

        public T Record { get; }

        public string SourceId { get; }

        public IndexingFieldOptions Options { get; }

        public string Content { get; }

        public FileRecognition Recognition { get; }

        public object Payload { get; }
    }
}
