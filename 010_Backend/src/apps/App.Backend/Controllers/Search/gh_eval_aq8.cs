using VeltaZa.Backend.FileSystem;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using VeltaZa.Backend.FileSystem.Search.Argument;
using VeltaZa.Backend.Search.Contracts.Models;
using VeltaZa.FileSystem.Searching;

/// <summary>
/// The query service (gh_eval_aq8; the search controller's query builder, the similar search gh_eval_ap7's search context
/// provider). Declared nowhere; written from the file search use case's calls (003 FileSearchUseCase): it builds a
/// file-name query (eval_a: the text, the page, the directory filters) and runs it (eval_d) over the NTFS volume indexes of
/// the volume provider gh_eval_a2c, each through its accessor gh_eval_a2f, keeping the hits the filters pass, best first.
/// For the similar search it makes a query's search context (eval_a) and its search request (eval_d).
/// </summary>
internal class gh_eval_aq8
{
	private readonly gh_eval_a2c _volumes;

	public gh_eval_aq8(gh_eval_a2c volumes)
	{
		_volumes = volumes;
	}

	public gh_eval_aut eval_a(string query, gh_eval_aca pagination, KeywordMatchOptions mode, SearchTimeRange timeRange, gh_eval_axv filters, gh_eval_aq3 options)
	{
		return new gh_eval_aut(query, pagination) { eval_c = filters };
	}

	public Task<gh_eval_arc> eval_a(PagedQuery input, gh_eval_a3d options)
	{
		return Task.FromResult(new gh_eval_arc(new gh_eval_arb(input)));
	}

	public Task<gh_eval_au0> eval_d(gh_eval_arb context)
	{
		return Task.FromResult(new gh_eval_au0(context));
	}

	public async Task<gh_eval_jn<gh_eval_a17>[]> eval_d(gh_eval_aut query)
	{
		var hits = new List<gh_eval_jn<gh_eval_a17>>();
		using var scope = new gh_eval_azt();
		foreach (var accessor in _volumes.eval_b())
		{
			var page = await accessor.eval_c(query, scope);
			hits.AddRange(page.Where(hit => query.eval_c == null || query.eval_c.eval_a(hit.a.Path)));
		}
		return hits.OrderByDescending(hit => hit.b).ToArray();
	}
}
