/*
 * Bundles a query definition, its paged results and a count into one mutable holder. Each Get
 * method returns the same value as the matching property.
 */
using Priravio.Collections.Pagination;

namespace VeltaZa;

internal class SearchResultPage<T>
{
    private SearchQueryDefinition _segment;

    private IPagedResult<T> _values;

    private int _count;

    /// <summary>
    /// The count is stored as given and is never compared with the number of items in values.
    /// </summary>
    public SearchResultPage(SearchQueryDefinition segment, IPagedResult<T> values, int count)
    {
        this.Segment = segment;
        this.Values = values;
        this.Count = count;
    }

    public SearchQueryDefinition Segment { get => this._segment; set => this._segment = value; }

    public IPagedResult<T> Values { get => this._values; set => this._values = value; }

    public int Count { get => this._count; set => this._count = value; }

    public SearchQueryDefinition GetSegment() => this.Segment;

    public IPagedResult<T> GetValues() => this.Values;

    public int GetCount() => this.Count;
}
