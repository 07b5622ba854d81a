using Priravio.Collections.Pagination;
using VeltaZa.Backend.Application.Ref.FileSystem;

namespace VeltaZa.Backend.FileSystem.Ntfs;

internal static class UsnSearchHelper
{
    /// <summary>The modes the volume name index can answer (not the semantic one).</summary>
    public static bool IsSupportedMode(FileSearchMatchMode mode)
    {
        return mode is FileSearchMatchMode.Index or FileSearchMatchMode.Usn;
    }

    public static bool IsUsnMode(FileSearchMatchMode mode)
    {
        return mode == FileSearchMatchMode.Usn;
    }

    /// <summary>
    /// The page to take from one volume's index (<paramref name="fileName"/>): the volumes' hits are merged and paged
    /// after, so each volume gives its first skip + take hits.
    /// </summary>
    public static Priravio.Collections.Pagination.Pagination CreatePagination(UsnFileSearchFilter filter, string fileName)
    {
        var pagination = filter.Query.Pagination;
        return new Priravio.Collections.Pagination.Pagination(0, pagination.SkipCount + pagination.TakeCount, pagination.SkipCount + pagination.MaxTakeCount);
    }
}
