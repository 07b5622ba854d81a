using System;
using System.Threading.Tasks;
using Priravio.Collections.Pagination;
using VeltaZa.Backend.FileSystem.Services;

namespace VeltaZa.Backend.FileSystem.Ntfs;

/// <summary>Searches one volume's name index (the USN index gh_eval_azw).</summary>
internal interface IUsnSearcher : IDisposable
{
    Task<PaginatedResult<ScoredItem<gh_eval_a17>>?> SearchAsync(gh_eval_azw index, UsnSearchRequest request);
}
