using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using VeltaZa.FileSystem.Searching;
using VeltaZa.Backend.Search.Contracts.Models;
using VeltaZa.Backend.FileSystem.Search.Argument;
using VeltaZa.Backend.Search.Engine2;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// File search over HTTP (api/search) on the program's search (SearchV2Service, with its subscription and trial checks): the
/// request becomes a paged query of one text item, searched over name, path and content (or name and path only), and the
/// page of files comes back. A search given an id can be cancelled while it runs. OCR semantic search has no engine in this
/// search, so a request asking for it runs without it (parse-search-call says so).
/// </summary>
internal class SearchResourceService : ISearchResourceService
{
    private const string OcrComponent = "Ocr";

    private static readonly ConcurrentDictionary<string, CancellationTokenSource> RunningSearches = new();

    private readonly IServiceProvider _serviceProvider;

    public SearchResourceService(IServiceProvider serviceProvider)
    {
        _serviceProvider = serviceProvider;
    }

    public async Task<ApiActionResult<IReadOnlyList<SearchResultDto>>> SearchAsync(SearchRequestInput input)
    {
        if (string.IsNullOrWhiteSpace(input?.Query))
        {
            return ApiActionResult.Failed<IReadOnlyList<SearchResultDto>>(null, "搜索内容不能为空");
        }

        if (!TryGetMode(input.SearchMode, out var mode))
        {
            return ApiActionResult.Failed<IReadOnlyList<SearchResultDto>>(null, string.Format("无效的搜索模式 '{0}'", input.SearchMode));
        }

        var query = new PagedQuery(new SearchTextGroup([new SearchTextItem(input.Query, mode)]), new Priravio.Collections.Pagination.Pagination(input.SkipCount, input.TakeCount))
        {
            SearchEngineSources = [input.SearchContent ? SearchEngineSource.Lexical : SearchEngineSource.FileName],
            AllowExtensions = input.AllowExtensions,
            DirectoryFilters = input.Directories?.Select(directory => new VeltaZa.FileSystem.Searching.DirectoryFilter { Directory = directory }).ToArray()
        };

        using var cancellation = new CancellationTokenSource();
        var searchId = input.SearchId;
        if (searchId != null && !RunningSearches.TryAdd(searchId, cancellation))
        {
            return ApiActionResult.Failed<IReadOnlyList<SearchResultDto>>(null, string.Format("搜索 '{0}' 正在进行", searchId));
        }

        try
        {
            var page = await new SearchV2Service(_serviceProvider).SearchV2Async(query).WaitAsync(cancellation.Token);
            return ApiActionResult.Success<IReadOnlyList<SearchResultDto>>(page.Items.Select(ToDto).ToArray());
        }
        catch (Exception ex) when (ex is InvalidOperationException or ArgumentException or QueryTransformException)
        {
            // refused by the search's checks, or a query (regex, query language) that does not compile
            return ApiActionResult.Failed<IReadOnlyList<SearchResultDto>>(null, ex.Message);
        }
        catch (OperationCanceledException)
        {
            return ApiActionResult.Failed<IReadOnlyList<SearchResultDto>>(null, "搜索已取消");
        }
        finally
        {
            if (searchId != null)
            {
                RunningSearches.TryRemove(searchId, out _);
            }
        }
    }

    public Task<ApiActionResult<SearchCallStateDto>> ParseSearchCallAsync(SearchRequestInput input)
    {
        if (input == null || !TryGetMode(input.SearchMode, out _))
        {
            return Task.FromResult(ApiActionResult.Failed<SearchCallStateDto>(null, string.Format("无效的搜索模式 '{0}'", input?.SearchMode)));
        }

        var state = new SearchCallStateDto { Input = input };
        if (input.UseOcr)
        {
            input.UseOcr = false;
            state.Changes = [nameof(SearchRequestInput.UseOcr)];
            state.IssueCode = "OcrUnavailable";
            state.Hint = "OCR语义搜索组件不可用，已改为不含OCR的搜索；请更新搜索组件";
        }

        return Task.FromResult(ApiActionResult.Success(state));
    }

    public Task<ApiActionResult<ComponentInstallResult>> UpdateComponentAsync(ComponentInstallRequest request, CancellationToken cancellationToken)
    {
        if (!string.Equals(request?.Component, OcrComponent, StringComparison.OrdinalIgnoreCase))
        {
            return Task.FromResult(ApiActionResult.Failed<ComponentInstallResult>(null, string.Format("未知的搜索组件 '{0}'", request?.Component)));
        }

        var result = new ComponentInstallResult { Component = OcrComponent, Installed = false, Message = "没有可安装的OCR组件包" };
        return Task.FromResult(ApiActionResult.Failed(result, result.Message));
    }

    public Task<ApiActionResult<object>> CancelSearchAsync(SearchCancelRequest request)
    {
        if (request?.SearchId == null || !RunningSearches.TryGetValue(request.SearchId, out var cancellation))
        {
            return Task.FromResult(ApiActionResult.Failed("没有正在进行的该搜索"));
        }

        cancellation.Cancel();
        return Task.FromResult(ApiActionResult.Success());
    }

    private static bool TryGetMode(string? text, out KeywordMatchOptions mode)
    {
        mode = default;
        return string.IsNullOrEmpty(text) || System.Enum.TryParse(text, true, out mode);
    }

    private static SearchResultDto ToDto(FileSearchResultEntry file) => new()
    {
        Id = file.Id,
        Name = file.Name,
        Path = file.Path,
        Directory = file.Directory,
        Extension = file.Extension,
        Size = file.Size,
        CreatedAtUtc = file.CreatedAtUtc,
        LastWriteAtUtc = file.LastWriteAtUtc,
        Score = file.Score,
        From = file.From
    };
}
