namespace VeltaZa.AI.Semantic.Search;

/// <summary>
/// The semantic searcher (registered by the semantic indexing module).
/// </summary>
internal class SemanticSearcher : ISemanticSearcher
{
}
