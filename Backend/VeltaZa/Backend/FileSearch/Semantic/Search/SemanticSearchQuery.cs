using VeltaZa.Backend.Search.Contracts;

namespace VeltaZa.Backend.FileSearch.Semantic.Search;

/// <summary>
/// A semantic search: what to look for, where, which page and how to match.
/// </summary>
internal class SemanticSearchQuery(SemanticQueryCondition condition, SemanticQueryFilter filter, SemanticQueryPaging paging, QueryMode mode)
{
    /// <summary>Spans less similar than this (cosine) are not found (035's DEFAULT_VECTOR_OCCUR_PROBABILITIES).</summary>
    public const float DefaultMinimumScore = 0.4f;

    public SemanticQueryCondition Condition { get; } = condition;

    public SemanticQueryFilter Filter { get; } = filter ?? new SemanticQueryFilter();

    public SemanticQueryPaging Paging { get; } = paging ?? SemanticQueryPaging.Default;

    public QueryMode Mode { get; } = mode;

    public float MinimumScore { get; init; } = DefaultMinimumScore;
}
