namespace VeltaZa.Backend.AI.Indexing;

/// <summary>
/// The client side of the semantic model API (registered with its Refit interface by the semantic indexing module).
/// </summary>
internal class SemanticModelApiClient
{
}
