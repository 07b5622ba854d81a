/*
 * Holds the post filters created for one cloned request and lets them run in turn until one
 * returns index operators. Disposing the scope disposes every filter it holds, including any that
 * never ran.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using VeltaZa.Backend.FileSystem.Contracts.Core;
using VeltaZa.Backend.FileSystem.Search.PostProcess;

namespace VeltaZa.Backend.FileSystem.Search.QueryRequests;

internal class MultiSearchRequestPostFilterScope : IDisposable
{
    #region Fields, Constant

    private readonly List<IMultiSearchRequestPostFilter> _filters;

    #endregion

    #region Constructor

    public MultiSearchRequestPostFilterScope(List<IMultiSearchRequestPostFilter> filters)
    {
        _filters = filters;
    }

    #endregion

    #region Methods

    #region Public

    public async Task<IndexOperators?> FilterAsync(
        IndexOperators indexOperators,
        SearchResultEnumerator enumerator,
        MultiSearchRequestAggregatedClone requestAggregatedClone
    )
    {
        // The property pattern is false for a null list as well as an empty one, and both cases
        // fall through to return null.
        if (_filters is { Count: > 0 })
        {
            for (int i = 0; i < _filters.Count; i++)
            {
                var result = await _filters[i].FilterAsync(
                    indexOperators,
                    enumerator,
                    requestAggregatedClone
                );
                // The first non-null result wins: later filters are not awaited, so list order
                // decides precedence.
                if (result is not null)
                {
                    return result;
                }
            }
        }

        // Null tells the caller that no filter produced operators.
        return null;
    }

    public void Dispose()
    {
        for (int i = 0; i < _filters.Count; i++)
        {
            _filters[i].Dispose();
        }
    }

    #endregion

    #endregion
}
