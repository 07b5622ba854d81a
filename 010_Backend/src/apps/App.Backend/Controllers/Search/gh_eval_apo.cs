using System.Linq;
using System.Threading.Tasks;
using Priravio.Collections.Pagination;
using VeltaZa;

/// <summary>
/// The search controller's result mapper (gh_eval_apo): a page of file hits as the page of search results the controller
/// answers, each with its file, its score and the source that found it (the index when none is named).
/// </summary>
internal class gh_eval_apo
{
    private const string IndexSourceName = "Index";

    public Task<gh_eval_ab8<gh_eval_aup>> eval_a(gh_eval_aur<gh_eval_aq1> result, gh_eval_arb context, string source, bool lightweight)
    {
        var items = result.Values.Items.Select(item => item.b is gh_eval_oo file
            ? new gh_eval_aup(file, null, source ?? IndexSourceName, item.d)
            : new gh_eval_aup(item.b, null, source ?? IndexSourceName, item.d)).ToArray();
        return Task.FromResult<gh_eval_ab8<gh_eval_aup>>(new PaginatedResult<gh_eval_aup>(context.eval_o(), result.Count, items));
    }
}
