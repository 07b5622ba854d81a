/*
 * Manages search sources through POST routes under api/search-sources, forwarding to the search
 * source service and, for file registration, to the BLE and network share services. The get
 * endpoints return DTOs directly. The add and remove endpoints turn the service's boolean into a
 * success or failure result. The add-with-stream variant binds its input from a multipart form
 * field named data and the upload from a separate file part, and it rejects a missing or empty
 * file before calling the service. The submit endpoints hand back whatever result the services
 * produce.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Priravio.Ddd.Infrastructure.Aop;
using VeltaZa.Backend.FileSystem;

namespace VeltaZa.Backend.App.Controllers;

/// <summary>
/// API controller providing search source management operations.
/// </summary>
[Route("api/search-sources")]
[ApiController]
public class SearchSourcesController : ControllerBase
{
    private readonly ISearchSourceService _searchSourceService;
    private readonly IBleManageService _bleManageService;
    private readonly INetworkShareManageService _networkShareManageService;

    /// <summary>
    /// Initializes a new instance of the <see cref="SearchSourcesController"/> class.
    /// </summary>
    /// <param name="searchSourceService">The search source application service.</param>
    /// <param name="bleManageService">The BLE manage service.</param>
    /// <param name="networkShareManageService">The network share manage service.</param>
    public SearchSourcesController(ISearchSourceService searchSourceService, IBleManageService bleManageService, INetworkShareManageService networkShareManageService)
    {
        _searchSourceService = searchSourceService;
        _bleManageService = bleManageService;
        _networkShareManageService = networkShareManageService;
    }

    /// <summary>
    /// The get endpoints return DTOs without an ApiActionResult wrapper; GetAsync may return null,
    /// and that null reaches the client as is.
    /// </summary>
    [MethodName("获取所有搜索库")]
    [HttpPost("get")]
    public async Task<IList<SearchSourceDto>> GetAllAsync() => await _searchSourceService.GetAllAsync();

    [MethodName("获取搜索库")]
    [HttpPost("get-single")]
    public async Task<SearchSourceDto?> GetAsync(GetSearchSourceInput input) => await _searchSourceService.GetAsync(input);

    [MethodName("添加搜索库")]
    [HttpPost("add")]
    public async Task<ApiActionResult<object>> AddAsync(AddSearchSourceInput input)
    {
        // A false result becomes a bare failure with no message, so the client is not told why the
        // add failed.
        return await _searchSourceService.AddAsync(input) ? ApiActionResult.Success() : ApiActionResult.Failed();
    }

    [MethodName("删除搜索库")]
    [HttpPost("remove")]
    public async Task<ApiActionResult<object>> RemoveAsync(RemoveSearchSourceInput input)
    {
        return await _searchSourceService.RemoveAsync(input) ? ApiActionResult.Success() : ApiActionResult.Failed();
    }

    /// <summary>
    /// Shares its name and MethodName with the JSON add endpoint; the add-with-stream route and the
    /// form-bound parameters keep the two apart.
    /// </summary>
    [MethodName("添加搜索库")]
    [HttpPost("add-with-stream")]
    public async Task<ApiActionResult<object>> AddAsync([FromForm(Name = "data")] AddSearchSourceInput input, IFormFile file)
    {
        // A file of length 0 is treated the same as a missing file, so the service is never called
        // without content.
        if (file is null || file.Length == 0)
        {
            return ApiActionResult.Failed("无效的存储位置");
        }

        // await using disposes the upload stream as soon as AddAsync completes, so the service
        // must finish reading it before returning.
        await using var stream = file.OpenReadStream();
        return await _searchSourceService.AddAsync(input, stream) ? ApiActionResult.Success() : ApiActionResult.Failed();
    }

    [MethodName("登记BLE文件")]
    [HttpPost("submit-ble-file")]
    public async Task<ApiActionResult<object>> SubmitBleFileAsync(SubmitBleFileInput input)
    {
        // SearchController exposes the same BLE and network submissions under api/search; both
        // routes forward to the same SubmitFileAsync calls.
        return await _bleManageService.SubmitFileAsync(input).ConfigureAwait(false);
    }

    [MethodName("登记网络文件")]
    [HttpPost("submit-net-file")]
    public async Task<ApiActionResult<object>> SubmitNetFileAsync(SubmitNetFileInput input)
    {
        return await _networkShareManageService.SubmitFileAsync(input).ConfigureAwait(false);
    }
}
