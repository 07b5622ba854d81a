/*
 * Builds a post-filter scope for one cloned request by asking each provider for a filter.
 * Providers that return null add nothing, so the scope holds only the filters actually created, in
 * provider order.
 */
using System.Collections.Generic;
using VeltaZa.Backend.FileSystem.Search.PostProcess;

namespace VeltaZa.Backend.FileSystem.Search.QueryRequests;

internal class MultiSearchRequestPostFilters
{
    #region Fields, Constant

    private readonly IMultiSearchRequestPostFilterProvider[] _providers;

    #endregion

    #region Constructor

    public MultiSearchRequestPostFilters(IMultiSearchRequestPostFilterProvider[] providers)
    {
        _providers = providers;
    }

    #endregion

    #region Methods

    #region Public

    public MultiSearchRequestPostFilterScope Create(
        MultiSearchRequestAggregatedClone requestAggregatedClone
    )
    {
        var filters = new List<IMultiSearchRequestPostFilter>();

        for (int i = 0; i < _providers.Length; i++)
        {
            // A provider may decline this clone by returning null.
            var filter = _providers[i].Create(requestAggregatedClone);
            if (filter is not null)
            {
                filters.Add(filter);
            }
        }

        // The scope takes ownership of the list, so disposing the scope disposes each filter
        // created here; a scope with no filters returns null from FilterAsync.
        return new MultiSearchRequestPostFilterScope(filters);
    }

    #endregion

    #endregion
}
