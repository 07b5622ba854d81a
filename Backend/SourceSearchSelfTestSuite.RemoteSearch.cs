/*
 * Runs a remote search against an HTTP API and polls until results or conditions are ready.
 * SearchRemoteAsync builds a paged query, sets waiting and paging state on its BoolSearchCondition
 * form, resolves the base address from the current proxy context and posts the query as JSON.
 * PollRemoteAsync repeats that search until a caller predicate accepts the result. WaitUntilAsync
 * polls any async condition and throws when it never holds.
 */
using System;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using VeltaZa.Backend.App.Modules.SelfTest.Runtime;
using VeltaZa.FileSystem.Searching;
using VeltaZa.Backend.FileSystem.Search.Argument;
using VeltaZa.Backend.Search.Contracts.Models;

    internal partial class SourceSearchSelfTestSuite : ISelfTestScenarioSuite
    {
        /// <summary>
        /// 异步执行远程多模态搜索，并返回远程 API 的搜索结果。
        /// </summary>
        private async Task<RemoteSearchResult> SearchRemoteAsync(
            SearchTimeRange context,
            string searchText,
            Priravio.Collections.Pagination.Pagination scope,
            SearchPagingState paginationState)
        {
            PagedQuery request = PagedQuery.Create(context, searchText, default(KeywordMatchOptions), scope);
            var searchOptions = (BoolSearchCondition)request;
            searchOptions.WaitAll = true;
            searchOptions.PaginationState = paginationState;

            var proxyContext = remoteApiProxyContextAccessor.GetCurrent();
            var baseAddress = proxyContext?.GetBaseAddress();
            // Covers both a missing proxy context and a context without a base address, since no
            // request URI can be built without one.
            if (baseAddress == null)
            {
                throw new InvalidOperationException("Remote API proxy context is missing.");
            }

            using var client = new HttpClient();
            // Relative resolution replaces the base address's last path segment unless it ends
            // with a slash.
            var requestUri = new Uri(baseAddress, "api/Search/SearchV2");
            using var response = await client.PostAsJsonAsync(requestUri, request, jsonOptions);
            // Non-success status codes surface as HttpRequestException rather than a null result.
            response.EnsureSuccessStatusCode();

            // A declared empty body returns null; an absent length header is null, not zero, and
            // falls through to the string check.
            if (response.Content.Headers.ContentLength == 0)
            {
                return null;
            }

            var content = await response.Content.ReadAsStringAsync();
            if (string.IsNullOrWhiteSpace(content))
            {
                return null;
            }

            return JsonSerializer.Deserialize<RemoteSearchResult>(content, jsonOptions);
        }

        /// <summary>
        /// 反复执行远程搜索，直到结果满足条件或达到最大次数。
        /// </summary>
        private async Task<RemoteSearchResult> PollRemoteAsync(
            SearchTimeRange context,
            string searchText,
            Priravio.Collections.Pagination.Pagination scope,
            SearchPagingState paginationState,
            Func<RemoteSearchResult, bool> isDone)
        {
            RemoteSearchResult result = null;
            for (var attempt = 0; attempt < 60; attempt++)
            {
                result = await SearchRemoteAsync(context, searchText, scope, paginationState);
                // The predicate must handle null, which an empty response produces.
                if (isDone(result))
                {
                    return result;
                }

                await Task.Delay(500);
            }

            // After 60 rejected attempts, roughly 30 seconds of delay plus request time, the last
            // result is returned without signalling failure, so callers must recheck it.
            return result;
        }

        private async Task WaitUntilAsync(
            Func<Task<bool>> condition,
            string timeoutMessage)
        {
            for (var attempt = 0; attempt < 40; attempt++)
            {
                if (await condition())
                {
                    return;
                }

                await Task.Delay(500);
            }

            // Raised after 40 false checks, about 20 seconds of delay plus condition time.
            throw new TimeoutException(timeoutMessage);
        }

        private enum Mode
        {
            First = 0,
            Second = 1,
        }
    }
