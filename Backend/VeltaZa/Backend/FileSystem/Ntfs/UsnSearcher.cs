using System.Linq;
using System.Threading.Tasks;
using DordeTo;
using Priravio.Collections.Pagination;
using VeltaZa.Backend.FileSystem.Services;

namespace VeltaZa.Backend.FileSystem.Ntfs;

/// <summary>
/// The USN searcher: runs the keyword over the volume's accessor (VolumeIndexAccessor, the first commit's name search and
/// scorer) with the request's scope as its directory filters, so the page and its total hold only the hits inside it.
/// </summary>
internal sealed class UsnSearcher(VolumeProvider volumes) : IUsnSearcher
{
    private readonly VolumeSearchScope _scope = new();

    public async Task<PaginatedResult<ScoredItem<UsnRecordListItem>>?> SearchAsync(UsnIndex index, UsnSearchRequest request)
    {
        var accessor = volumes.FindAccessor(index.Volume);
        if (accessor is null)
            return null;
        var query = new VolumeNameSearchRequest(request.Filter.Query.Keyword ?? "", request.Pagination)
        {
            DirectoryFilters = request.Scope is null ? null : new SearchDirectoryFilters(request.Scope.Directories
                .Select(directory => new SearchDirectoryFilter { Directory = directory, FilterType = FilterFlags.Include }).ToArray()),
        };
        var page = await accessor.SearchByNameAsync(query, _scope);
        var items = page
            .Select(hit => new ScoredItem<UsnRecordListItem>(hit.Item, hit.Score))
            .ToList();
        return new PaginatedResult<ScoredItem<UsnRecordListItem>>(request.Pagination, page.Pagination.Total, items);
    }

    public void Dispose()
    {
        _scope.Dispose();
    }
}
