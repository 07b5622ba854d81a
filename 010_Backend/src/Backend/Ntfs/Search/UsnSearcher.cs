using System.Linq;
using System.Threading.Tasks;
using DordeTo;
using Priravio.Collections.Pagination;
using VeltaZa.Backend.FileSystem.Services;

namespace VeltaZa.Backend.FileSystem.Ntfs;

/// <summary>
/// The USN searcher: runs the keyword over the volume's accessor (gh_eval_a2f, the first commit's name search and
/// scorer) and keeps the hits inside the request's scope.
/// </summary>
internal sealed class UsnSearcher(gh_eval_a2c volumes) : IUsnSearcher
{
    private readonly gh_eval_azt _scope = new();

    public async Task<PaginatedResult<ScoredItem<gh_eval_a17>>?> SearchAsync(gh_eval_azw index, UsnSearchRequest request)
    {
        var accessor = volumes.eval_e(index.eval_d);
        if (accessor is null)
            return null;
        var query = new gh_eval_aut(request.Filter.Query.Keyword ?? "", request.Pagination);
        var page = await accessor.eval_c(query, _scope);
        var items = page
            .Where(hit => request.Scope is null || request.Scope.Contains(hit.a.Path))
            .Select(hit => new ScoredItem<gh_eval_a17>(hit.a, hit.b))
            .ToList();
        return new PaginatedResult<ScoredItem<gh_eval_a17>>(request.Pagination, page.Pagination.Total, items);
    }

    public void Dispose()
    {
        _scope.Dispose();
    }
}
