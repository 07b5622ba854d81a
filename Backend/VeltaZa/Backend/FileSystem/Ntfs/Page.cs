using Priravio.Collections.Pagination;

namespace VeltaZa.Backend.FileSystem.Ntfs;

/// <summary>The page of a merged search result: the query's page and the total over all volumes.</summary>
internal sealed class Page(IPagination pagination, int total) : Priravio.Collections.Pagination.Pagination(pagination, total);
