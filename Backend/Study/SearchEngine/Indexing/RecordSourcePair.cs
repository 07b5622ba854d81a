/*
 * Pairs a record source with the handler for its records, both fixed at construction and sharing
 * the same key and record types, where records implement IIndexRecord.
 */
namespace Study.SearchEngine.Indexing
{
    internal class RecordSourcePair<TKey, TRecord> where TRecord : IIndexRecord
    {
        public RecordSourcePair(RecordSource<TKey, TRecord> source, RecordHandler<TKey, TRecord> handler)
        {
            Source = source;
            Handler = handler;
        }

        public RecordSource<TKey, TRecord> Source { get; }

        public RecordHandler<TKey, TRecord> Handler { get; }
    }
}
