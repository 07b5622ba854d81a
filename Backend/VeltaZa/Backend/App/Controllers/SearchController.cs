using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Priravio.Ddd.Infrastructure.Aop;
using VeltaZa.Backend.FileSearch.Semantic;
using VeltaZa.Backend.FileSystem;

namespace VeltaZa.Backend.App.Controllers;

/// <summary>
/// API controller handling file and semantic search requests.
/// </summary>
[Route("api/search")]
[ApiController]
public class SearchController : ControllerBase
{
    private readonly ISearchResourceService _searchResourceService;
    private readonly IBleManageService _bleManageService;
    private readonly INetworkShareManageService _networkShareManageService;


    /// <summary>
    /// Initializes a new instance of the <see cref="SearchController"/> class.
    /// </summary>
    /// <param name="searchResourceService">The search resource service.</param>
    /// <param name="bleManageService">The BLE manage service.</param>
    /// <param name="networkShareManageService">The network share manage service.</param>
    public SearchController(ISearchResourceService searchResourceService, IBleManageService bleManageService, INetworkShareManageService networkShareManageService)
    {
        _searchResourceService = searchResourceService;
        _bleManageService = bleManageService;
        _networkShareManageService = networkShareManageService;
    }

    /// <summary>
    /// Searches files and folders using Lucene.NET.
    /// </summary>
    /// <param name="input">The search query and options.</param>
    /// <returns>A list of search results ordered by relevance.</returns>
    [TrackingBehavior]
    [MethodName("搜索")]
    [HttpPost("search")]
    [ProducesResponseType(typeof(ApiActionResult<IReadOnlyList<SearchResultDto>>), StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(ApiActionResult<string>), StatusCodes.Status400BadRequest)]
    public Task<ApiActionResult<IReadOnlyList<SearchResultDto>>> SearchAsync(SearchRequestInput input)
    {
        // No CancellationToken is taken here, so an aborted HTTP request does not stop the search.
        // A separate cancel endpoint exists for that.
        return _searchResourceService.SearchAsync(input);
    }

    /// <summary>
    /// Parses the requested search options before executing a search request.
    /// When OCR semantic search is requested but unavailable, falls back to
    /// non-OCR search and returns the changes, issue code, and hint for update.
    /// </summary>
    /// <param name="input">The search query and options.</param>
    /// <returns>The effective search request state and changes applied during parsing.</returns>
    [TrackingBehavior]
    [MethodName("解析搜索调用")]
    [HttpPost("parse-search-call")]
    [ProducesResponseType(typeof(ApiActionResult<SearchCallStateDto>), StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(ApiActionResult<object>), StatusCodes.Status400BadRequest)]
    public Task<ApiActionResult<SearchCallStateDto>> ParseSearchCallAsync(SearchRequestInput input)
    {
        // This takes the same SearchRequestInput as SearchAsync. All parsing and any OCR fallback
        // happen inside the service.
        return _searchResourceService.ParseSearchCallAsync(input);
    }

    [TrackingBehavior]
    [MethodName("更新搜索组件")]
    [HttpPost("update-component")]
    [ProducesResponseType(typeof(ApiActionResult<ComponentInstallResult>), StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(ApiActionResult<object>), StatusCodes.Status400BadRequest)]
    public Task<ApiActionResult<ComponentInstallResult>> UpdateComponentAsync(ComponentInstallRequest request, CancellationToken cancellationToken)
    {
        // Unlike search, this action binds the request abort token, so the install call is
        // cancelled when the client disconnects.
        return _searchResourceService.UpdateComponentAsync(request, cancellationToken);
    }

    /// <summary>
    /// Tracking is disabled for cancel, while the other search actions carry TrackingBehavior.
    /// </summary>
    [DisableTracking]
    [MethodName("取消搜索")]
    [HttpPost("cancel")]
    public Task<ApiActionResult<object>> CancelAsync(SearchCancelRequest request)
    {
        return _searchResourceService.CancelSearchAsync(request);
    }

    /// <summary>
    /// Submits a BLE file to the configured BLE source indexing pipeline.
    /// </summary>
    /// <param name="input">BLE file submission input.</param>
    /// <returns>The BLE submission result or failure reason.</returns>
    [TrackingBehavior]
    [MethodName("提交BLE文件")]
    [HttpPost("submit-ble-file")]
    [ProducesResponseType(typeof(ApiActionResult<IReadOnlyList<long>>), StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(ApiActionResult<string>), StatusCodes.Status400BadRequest)]
    public Task<ApiActionResult<object>> SubmitBleFileAsync(SubmitBleFileInput input)
    {
        // The same service method also backs submit-ble-file on SearchSourcesController, so a
        // change there affects both routes.
        return _bleManageService.SubmitFileAsync(input);
    }

    /// <summary>
    /// Submits a network file to the configured Network Share source indexing pipeline.
    /// </summary>
    /// <param name="input">Network file submission input.</param>
    /// <returns>The network submission result or failure reason.</returns>
    [TrackingBehavior]
    [MethodName("提交网络文件")]
    [HttpPost("submit-net-file")]
    [ProducesResponseType(typeof(ApiActionResult<IReadOnlyList<long>>), StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(ApiActionResult<string>), StatusCodes.Status400BadRequest)]
    public Task<ApiActionResult<object>> SubmitNetFileAsync(SubmitNetFileInput input)
    {
        // This shares its service method with submit-net-file on SearchSourcesController, and both
        // routes behave the same.
        return _networkShareManageService.SubmitFileAsync(input);
    }
}
