using System;
using System.Threading.Tasks;
using Priravio.Collections.Pagination;
using VeltaZa.Backend.FileSystem.Services;

namespace VeltaZa.Backend.FileSystem.Ntfs;

/// <summary>Searches one volume's name index (the USN index UsnIndex).</summary>
internal interface IUsnSearcher : IDisposable
{
    Task<PaginatedResult<ScoredItem<UsnRecordListItem>>?> SearchAsync(UsnIndex index, UsnSearchRequest request);
}
