using Priravio.Collections.Pagination;
using System.Threading.Tasks;
using System;

namespace VeltaZa.Backend.Search.Engine2;

internal class SearchContext
{
	public gh_eval_brq Request { get; set; }

	public Func<gh_eval_a1z, Task<gh_eval_ab8<gh_eval_aup>>> SearchSource { get; set; }

	public Func<gh_eval_a1z, Lucene.Net.Search.Query, Task<gh_eval_ab8<gh_eval_aup>>> SearchSourceWithQuery { get; set; }

	public Func<gh_eval_brq, Task<gh_eval_ab8<gh_eval_aup>>> SearchRequest { get; set; }

	public Func<gh_eval_bri, gh_eval_brl, Task<gh_eval_bq3>> SearchQuery { get; set; }

	public Func<gh_eval_bq1[], Task<gh_eval_aup[]>> ResolveResults { get; set; }

	public gh_eval_brl Pagination => Request.Pagination ?? new gh_eval_brl();

	public gh_eval_kc ResultPreference => (gh_eval_kc)Request.ResultPrefer.GetValueOrDefault();

	public int GetCandidateCount()
	{
		return Math.Max(200, Pagination.SkipCount + Pagination.TakeCount + 200);
	}

	public gh_eval_brq CreateRequest(gh_eval_bri query, gh_eval_brl pagination = null)
	{
		return new gh_eval_brq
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
