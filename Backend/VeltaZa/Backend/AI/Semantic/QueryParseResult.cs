/*
 * Holds a parsed query made of a required semantic main query, optional keyword queries, a
 * collection filter and a mode, and fills in a default filter and mode when they are absent.
 */
using System.Diagnostics;

namespace VeltaZa.Backend.AI.Semantic;

[DebuggerDisplay("Ask = {Main}, Keywords = {Keywords}, CollectionSelector = {Filter}")]
public class QueryParseResult
{
    private QueryParseResult(SemanticQuery main, QueryCollectionFilter? filter, KeywordQuery[]? keywords = null, QueryMode? mode = null)
    {
        var threshold = filter == null || ScoreHelper.IsUnset(filter.Threshold) ? 0.4f : filter.Threshold;
        Main = main ?? throw new ArgumentNullException(nameof(main));
        // A null filter makes threshold 0.4f, so the substitute filter gets range (0, 10, 1000)
        // and threshold 0.4.
        Filter = filter ?? new QueryCollectionFilter(null, new QueryRange(0, 10, 1000), threshold, CollectionFilterMode.Default);
        Keywords = keywords;
        Mode = mode ?? QueryMode.Default;
    }

    public QueryMode Mode { get; set; }

    public QueryCollectionFilter Filter { get; set; }

    public SemanticQuery Main { get; set; }

    public KeywordQuery[]? Keywords { get; set; }
}
