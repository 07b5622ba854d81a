/*
 * Bundles one search request with callbacks that searchers call to query sources, rerun a request
 * or resolve results. It also derives pagination defaults, a candidate count and copies of the
 * request with a different query.
 */
using Priravio.Collections.Pagination;
using System.Threading.Tasks;
using System;
using VeltaZa.Backend.FileSystem.Search.Argument;
using VeltaZa.Backend.Search.Contracts.Models;

namespace VeltaZa.Backend.Search.Engine2;

internal class SearchContext
{
	public VeltaZa.Backend.Search.Contracts.Models.SearchRequest Request { get; set; }

	public Func<PagedQuery, Task<IPagedResult<FileSearchResultEntry>>> SearchSource { get; set; }

	public Func<PagedQuery, Lucene.Net.Search.Query, Task<IPagedResult<FileSearchResultEntry>>> SearchSourceWithQuery { get; set; }

	public Func<VeltaZa.Backend.Search.Contracts.Models.SearchRequest, Task<IPagedResult<FileSearchResultEntry>>> SearchRequest { get; set; }

	public Func<SearchTreeNode, SearchPageRequest, Task<SearchQueryResult>> SearchQuery { get; set; }

	public Func<FileSearchResultEntry[], Task<FileSearchResultEntry[]>> ResolveResults { get; set; }

	/// <summary>
	/// Builds a fresh default page request on every access when the request has none.
	/// </summary>
	public SearchPageRequest Pagination => Request.Pagination ?? new SearchPageRequest();

	/// <summary>
	/// A missing ResultPrefer becomes 0 before the cast.
	/// </summary>
	public ResultPrefer ResultPreference => (ResultPrefer)Request.ResultPrefer.GetValueOrDefault();

	public int GetCandidateCount()
	{
		// Skip 40, take 20 gives 260; the 200 floor only applies when skip plus take is negative.
		return Math.Max(200, Pagination.SkipCount + Pagination.TakeCount + 200);
	}

	/// <summary>
	/// Only Query changes; a null pagination falls back to the raw Request.Pagination, which may
	/// itself be null, not to the Pagination default.
	/// </summary>
	public VeltaZa.Backend.Search.Contracts.Models.SearchRequest CreateRequest(SearchTreeNode query, SearchPageRequest pagination = null)
	{
		return new VeltaZa.Backend.Search.Contracts.Models.SearchRequest
		{
			Id = Request.Id,
			Query = query,
			Pagination = pagination ?? Request.Pagination,
			PaginationState = Request.PaginationState,
			ResultPrefer = Request.ResultPrefer,
			SearchEngineSources = Request.SearchEngineSources,
			SourceIds = Request.SourceIds,
			DirectoryFilters = Request.DirectoryFilters,
			AllowExtensions = Request.AllowExtensions,
			IgnoreTrashBin = Request.IgnoreTrashBin,
			WaitAll = Request.WaitAll
		};
	}
}
