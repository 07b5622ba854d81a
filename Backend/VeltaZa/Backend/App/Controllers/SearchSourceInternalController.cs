using Microsoft.AspNetCore.Mvc;
using Priravio.Ddd.Infrastructure.Aop;
using VeltaZa.Backend.FileSearch.Semantic;
using VeltaZa.Backend.FileSystem;

namespace VeltaZa.Backend.App.Controllers;

/// <summary>
/// API controller providing internal search source operations.
/// </summary>
[Route("api/search-sources/internal")]
[ApiController]
public class SearchSourceInternalController : ControllerBase
{
    private readonly ISearchSourceInternalService _searchSourceInternalService;

    /// <summary>
    /// Initializes a new instance of the <see cref="SearchSourceInternalController"/> class.
    /// </summary>
    /// <param name="searchSourceInternalService">The search source internal service.</param>
    public SearchSourceInternalController(ISearchSourceInternalService searchSourceInternalService)
    {
        _searchSourceInternalService = searchSourceInternalService;
    }

    [MethodName("重新加载搜索源")]
    [HttpPost("reload")]
    public ApiActionResult<object> Reload(SearchSourceReloadRequest input)
    {
        // Reload runs synchronously on the request thread, and only SourceId is read from the
        // input. Success is returned whenever Reload does not throw.
        _searchSourceInternalService.Reload(input.SourceId);
        return ApiActionResult.Success();
    }
}
