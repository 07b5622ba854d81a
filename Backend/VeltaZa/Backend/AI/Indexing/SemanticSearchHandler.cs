using VeltaZa.AI.Semantic.Search;
using VeltaZa.Backend.Search.Contracts;

namespace VeltaZa.Backend.AI.Indexing;

/// <summary>
/// Handles semantic search requests (registered by the semantic indexing module).
/// </summary>
internal class SemanticSearchHandler : ISearchHandler<SemanticSearchRequest>
{
}
