using VeltaZa.Backend.Indexing.Core;

namespace VeltaZa.Backend.FileSearch.Semantic.Search;

/// <summary>
/// Runs a semantic query and gathers the spans found by file.
/// </summary>
internal interface ISemanticQueryHelper
{
    /// <summary>Over the stored spans.</summary>
    Task<AggregatedSearchResult<VeltaZa.AI.Semantic.FileSystem>> QueryAsync(SemanticSearchQuery query);

    /// <summary>Over the given spans (embedded now, not stored).</summary>
    Task<AggregatedSearchResult<VeltaZa.AI.Semantic.FileSystem>> QueryAsync(SemanticSearchQuery query, List<ElementEmbedding> embeddings);
}
