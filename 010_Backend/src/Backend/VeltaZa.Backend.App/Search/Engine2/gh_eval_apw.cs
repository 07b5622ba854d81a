using Priravio.Collections.Pagination;
using System.Linq;
using System.Threading.Tasks;

namespace VeltaZa.Backend.Search.Engine2;

internal class OrderedSourceSearcher : gh_eval_aam
{
	private readonly gh_eval_apu[] _sources;

	public OrderedSourceSearcher(gh_eval_apu[] sources)
	{
		_sources = (from x in sources
			orderby x.eval_lq()
			select x).ToArray();
	}

	public async Task<gh_eval_ab8<gh_eval_aup>> eval_a(SearchContext context)
	{
		gh_eval_ap5.eval_h(context.Request);
		gh_eval_apu[] array = _sources;
		foreach (gh_eval_apu item in array)
		{
			if (item.eval_lr(context))
			{
				return await item.eval_ls(context);
			}
		}
		return null;
	}
}
