namespace VeltaZa.Backend.AI.Indexing;

/// <summary>
/// The semantic side of the sources (registered by the semantic indexing module).
/// </summary>
internal interface ISourceSemanticManager
{
}
