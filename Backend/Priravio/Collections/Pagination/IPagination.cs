using System.Text.Json.Serialization;

namespace Priravio.Collections.Pagination;

[JsonDerivedType(typeof(PagedList))]
[JsonDerivedType(typeof(PaginationRequest))]
[JsonConverter(typeof(IPaginationJsonConverter))]
public interface IPagination : ICorePagination, IHasSkipCount, IHasTakeCount
{
    int MaxTakeCount { get; }

}
