/*
 * Holds search paging values, skipping none and taking 20 by default.
 */
using Priravio.Collections.Pagination;

namespace VeltaZa.Backend.Search.Contracts.Entries.Evaluation;

class SearchPagination : ICorePagination
{
    public int SkipCount { get; set; }
    public int TakeCount { get; set; } = 20;
}
