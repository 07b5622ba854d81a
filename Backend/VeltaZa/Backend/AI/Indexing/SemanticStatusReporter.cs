namespace VeltaZa.Backend.AI.Indexing;

/// <summary>
/// Reports the semantic indexing status (registered by the semantic indexing module).
/// </summary>
internal class SemanticStatusReporter
{
}
