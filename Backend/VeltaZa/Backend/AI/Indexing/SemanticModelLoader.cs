namespace VeltaZa.Backend.AI.Indexing;

/// <summary>
/// Loads the semantic model (a singleton the semantic indexing module registers; the model files are SemanticModelFiles').
/// </summary>
internal class SemanticModelLoader
{
}
