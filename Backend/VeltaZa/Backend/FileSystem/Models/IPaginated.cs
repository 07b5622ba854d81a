using Priravio.Collections.Pagination;

namespace VeltaZa.Backend.FileSystem.Models;

/// <summary>
/// A page of results with its paging (what <see cref="SearchFileResult"/> is made from).
/// </summary>
internal interface IPaginated<T> : IPagination
{
}
