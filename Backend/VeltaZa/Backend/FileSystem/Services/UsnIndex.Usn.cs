using System.Threading.Tasks;
using Priravio.Collections.Pagination;
using VeltaZa.Backend.FileSystem.Ntfs;
using VeltaZa.Backend.Backend.Adapter.DataSource.VolumeSource;

namespace VeltaZa.Backend.FileSystem.Services;

/// <summary>The volume index as the USN search (010 NtfsFileSearchAppService: UsnIndex) calls it.</summary>
internal partial class UsnIndex
{
    public static string GetFileName(VolumeInfo volume)
    {
        return VolumeIndexAccessor.GetFileName(volume);
    }

    public Task<PaginatedResult<ScoredItem<UsnRecordListItem>>?> SearchAsync(UsnSearchRequest request, IUsnSearcher searcher)
    {
        return searcher.SearchAsync(this, request);
    }
}
