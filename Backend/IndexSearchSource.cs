/*
 * Runs the request's query through the context's search delegate, resolves the hits into file
 * entries and returns them as one page with the result's total count.
 */
using Priravio.Collections.Pagination;
using System;
using System.Threading.Tasks;
using VeltaZa.Backend.Search.Engine2;
using VeltaZa;

class IndexSearchSource : ISearchSource, gh_eval_aam
{
	[NonSerialized]
	private string _tag;

	public int GetOrder()
	{
		return int.MaxValue;
	}

	public bool CanSearch(SearchContext context)
	{
		return true;
	}

	public async Task<IPagedResult<FileSearchResultEntry>> SearchAsync(SearchContext context)
	{
		SearchTreeQueries.eval_d(context.GetRequest().Query);
		SearchQueryResult searchResult = await context.GetSearchQuery().Invoke(context.GetRequest().Query, context.GetRequest().Pagination);
		// A null query result yields null, not an empty page.
		if (searchResult == null)
		{
			return null;
		}
		FileSearchResultEntry[] items = await context.GetResolveResults().Invoke(searchResult.Hits);
		// Skip and take come from the query result, not from the request.
		return new PaginatedResult<FileSearchResultEntry>(new Pagination(searchResult.Pagination.SkipCount, searchResult.Pagination.TakeCount, 1000), searchResult.TotalCount, items);
	}
}
