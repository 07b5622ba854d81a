namespace VeltaZa.FileSearch.Indexing;

/// <summary>
/// Searches the vectors of a kind of item (registered by the semantic indexing module for the file records).
/// </summary>
internal class VectorSearcher<TItem>
{
}
