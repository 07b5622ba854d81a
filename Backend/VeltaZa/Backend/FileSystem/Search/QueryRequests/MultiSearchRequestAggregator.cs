/*
 * Pairs an aggregated request with the statistics object that collects results for it. Both are
 * fixed at construction and exposed through read-only properties, so any holder of this object
 * reaches the same request and statistics instances.
 */
using VeltaZa.Backend.FileSystem.Search.PostProcess;

namespace VeltaZa.Backend.FileSystem.Search.QueryRequests;

internal class MultiSearchRequestAggregator
{
    #region Fields, Constant

    private readonly MultiSearchRequestAggregated _requestAggregated;
    private readonly SearchAggregatorStatistics _statistics;

    #endregion

    #region Constructor

    public MultiSearchRequestAggregator(
        MultiSearchRequestAggregated requestAggregated,
        SearchAggregatorStatistics statistics
    )
    {
        _requestAggregated = requestAggregated;
        _statistics = statistics;
    }

    #endregion

    #region Methods

    #region Nonpublic

    #endregion

    #region Public

    #endregion

    #endregion
    public MultiSearchRequestAggregated RequestAggregated
    {
        get => _requestAggregated;
    }

    public SearchAggregatorStatistics Statistics
    {
        get => _statistics;
    }
}
