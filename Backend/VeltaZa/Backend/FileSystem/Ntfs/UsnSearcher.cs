using System.Linq;
using System.Threading.Tasks;
using DordeTo;
using Priravio.Collections.Pagination;
using VeltaZa.Backend.FileSystem.Services;

namespace VeltaZa.Backend.FileSystem.Ntfs;

/// <summary>
/// The USN searcher: runs the keyword over the volume's accessor (VolumeIndexAccessor, the first commit's name search and
/// scorer) and keeps the hits inside the request's scope.
/// </summary>
internal sealed class UsnSearcher(VolumeProvider volumes) : IUsnSearcher
{
    private readonly VolumeSearchScope _scope = new();

    public async Task<PaginatedResult<ScoredItem<UsnRecordListItem>>?> SearchAsync(UsnIndex index, UsnSearchRequest request)
    {
        var accessor = volumes.FindAccessor(index.Volume);
        if (accessor is null)
            return null;
        var query = new VolumeNameSearchRequest(request.Filter.Query.Keyword ?? "", request.Pagination);
        var page = await accessor.SearchByNameAsync(query, _scope);
        var items = page
            .Where(hit => request.Scope is null || request.Scope.Contains(hit.Item.Path))
            .Select(hit => new ScoredItem<UsnRecordListItem>(hit.Item, hit.Score))
            .ToList();
        return new PaginatedResult<ScoredItem<UsnRecordListItem>>(request.Pagination, page.Pagination.Total, items);
    }

    public void Dispose()
    {
        _scope.Dispose();
    }
}
