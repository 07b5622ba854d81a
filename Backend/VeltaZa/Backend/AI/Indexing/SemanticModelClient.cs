namespace VeltaZa.Backend.AI.Indexing;

/// <summary>
/// The client of the semantic model (registered by the semantic indexing module).
/// </summary>
internal class SemanticModelClient : ISemanticModelClient
{
}
