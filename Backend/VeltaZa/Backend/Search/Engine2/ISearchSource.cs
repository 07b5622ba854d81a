using Priravio.Collections.Pagination;
using System.Threading.Tasks;

namespace VeltaZa.Backend.Search.Engine2;

/// <summary>
/// A source OrderedSourceSearcher asks in turn (ISearchSource): its order (eval_lq), whether it answers a search (eval_lr)
/// and its answer (eval_ls).
/// </summary>
internal interface ISearchSource
{
    int GetOrder();

    bool CanSearch(SearchContext context);

    Task<IPagedResult<FileSearchResultEntry>> SearchAsync(SearchContext context);
}
