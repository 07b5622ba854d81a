namespace VeltaZa.Backend.asset.lucene_n;

/// <summary>
/// Raised when the index has changed; the search cache (<see cref="MemoryCache"/>) clears on it. Its handler reads nothing of it.
/// </summary>
internal class IndexUpdatedEvent
{
}
