/*
 * Applies a fixed array of aggregator filters to a request, its clone and the statistics, one
 * after another. An empty array leaves all three unchanged.
 */
using VeltaZa.Backend.FileSystem.Search.PostProcess;

namespace VeltaZa.Backend.FileSystem.Search.QueryRequests;

internal class MultiSearchRequestFilter(IMultiSearchRequestAggregatorFilter[] filters)
{
    #region Fields, Constant

    private readonly IMultiSearchRequestAggregatorFilter[] _filters = filters;

    #endregion

    #region Constructor

    #endregion

    #region Methods

    #region Nonpublic

    #endregion

    #region Public
    #endregion

    #endregion

    public void Filter(
        MultiSearchRequestAggregated requestAggregated,
        MultiSearchRequestAggregatedClone requestAggregatedClone,
        SearchAggregatorStatistics statistics
    )
    {
        // Runs in array order with the same three objects, so each filter sees whatever earlier
        // filters changed in the clone or the statistics.
        for (int i = 0; i < _filters.Length; i++)
        {
            _filters[i].Filter(requestAggregated, requestAggregatedClone, statistics);
        }
    }
}
