namespace VeltaZa.Backend.AI.Indexing;

/// <summary>
/// The semantic service of a source (registered by the semantic indexing module).
/// </summary>
internal class SourceSemanticService
{
}
