/*
 * Carries one search query with its per-request context and records the outcome, either a
 * paginated hit page or an exception, in a public property and in a private completion source.
 */
using Priravio.Collections.Pagination;
using System;
using System.Threading.Tasks;

namespace VeltaZa.Backend.Search;

internal class SearchRequest
{
    private readonly TaskCompletionSource<PaginatedResult<SearchHit>> _completion = new TaskCompletionSource<PaginatedResult<SearchHit>>();

    public SearchRequest(SearchQuery query)
    {
        Query = query;
    }

    public SearchQuery Query { get; set; }

    public SearchContext Context { get; set; } = new SearchContext();

    public PaginatedResult<SearchHit> Result { get; set; }

    public Exception Exception { get; set; }

    public void SetResult(PaginatedResult<SearchHit> result)
    {
        Result = result;
        // TaskCompletionSource.SetResult throws if the source is already completed, so this must
        // run at most once and never after SetException.
        _completion.SetResult(result);
    }

    public void SetException(Exception exception)
    {
        Exception = exception;
        // TrySetException ignores an already completed source instead of throwing.
        _completion.TrySetException(exception);
    }
}
