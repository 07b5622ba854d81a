namespace VeltaZa.Backend.AI.Indexing;

/// <summary>
/// The semantic model API (a Refit client the semantic indexing module registers; nothing calls it).
/// </summary>
internal interface ISemanticModelApi
{
}
