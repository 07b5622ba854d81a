using Priravio.Collections.Pagination;
using System;
using System.Threading.Tasks;
using VeltaZa.Backend.Search.Engine2;
using VeltaZa;

class IndexSearchSource : ISearchSource, gh_eval_aam
{
	[NonSerialized]
	private string _tag;

	public int eval_lq()
	{
		return int.MaxValue;
	}

	public bool eval_lr(SearchContext context)
	{
		return true;
	}

	public async Task<IPagedResult<FileSearchResultEntry>> eval_ls(SearchContext context)
	{
		SearchTreeQueries.eval_d(context.eval_q().Query);
		SearchQueryResult searchResult = await context.eval_m().Invoke(context.eval_q().Query, context.eval_q().Pagination);
		if (searchResult == null)
		{
			return null;
		}
		FileSearchResultEntry[] items = await context.eval_l().Invoke(searchResult.Hits);
		return new PaginatedResult<FileSearchResultEntry>(new gh_eval_aca(searchResult.Pagination.SkipCount, searchResult.Pagination.TakeCount, 1000), searchResult.TotalCount, items);
	}
}
