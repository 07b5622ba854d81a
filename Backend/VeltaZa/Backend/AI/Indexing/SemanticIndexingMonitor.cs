namespace VeltaZa.Backend.AI.Indexing;

/// <summary>
/// Watches the semantic indexing (a singleton the semantic indexing module registers).
/// </summary>
internal class SemanticIndexingMonitor
{
}
