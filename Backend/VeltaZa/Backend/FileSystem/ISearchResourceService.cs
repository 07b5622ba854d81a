using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// File search over HTTP (api/search): runs a search, tells how a search request will be served, updates a search
/// component, cancels a running search.
/// </summary>
public interface ISearchResourceService
{
    Task<ApiActionResult<IReadOnlyList<SearchResultDto>>> SearchAsync(SearchRequestInput input);

    Task<ApiActionResult<SearchCallStateDto>> ParseSearchCallAsync(SearchRequestInput input);

    Task<ApiActionResult<ComponentInstallResult>> UpdateComponentAsync(ComponentInstallRequest request, CancellationToken cancellationToken);

    Task<ApiActionResult<object>> CancelSearchAsync(SearchCancelRequest request);
}
