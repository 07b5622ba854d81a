/*
 * Picks the first search source, sorted by GetOrder, whose CanSearch accepts the context, and
 * returns its paged result, or null when none accepts.
 */
using Priravio.Collections.Pagination;
using System.Linq;
using System.Threading.Tasks;

namespace VeltaZa.Backend.Search.Engine2;

internal class OrderedSourceSearcher : gh_eval_aam
{
	private readonly ISearchSource[] _sources;

	public OrderedSourceSearcher(ISearchSource[] sources)
	{
		// Sorting happens once here, so the try order is fixed for this instance's lifetime.
		_sources = (from x in sources
			orderby x.GetOrder()
			select x).ToArray();
	}

	public async Task<IPagedResult<FileSearchResultEntry>> SearchAsync(SearchContext context)
	{
		SearchTreeQueries.eval_h(context.Request);
		ISearchSource[] array = _sources;
		foreach (ISearchSource item in array)
		{
			if (item.CanSearch(context))
			{
				// First match wins; later sources are never tried, even if this one returns
				// nothing.
				return await item.SearchAsync(context);
			}
		}
		return null;
	}
}
