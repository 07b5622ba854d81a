namespace VeltaZa.FileSearch.Indexing;

/// <summary>
/// Indexes the vectors of a kind of item (registered by the semantic indexing module for the file records).
/// </summary>
internal class VectorIndexer<TItem>
{
}
