namespace VeltaZa.Backend.FileSearch.Semantic.Search;

/// <summary>
/// An item found, its score (that of its best element) and its elements found, in file order.
/// </summary>
internal record AggregatedSearchItem<T>(T Entity, double Score, IReadOnlyList<ScoredElement> Elements);
