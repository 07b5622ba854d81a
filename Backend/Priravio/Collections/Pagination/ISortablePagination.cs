using System.Collections.Generic;

namespace Priravio.Collections.Pagination;

/// <summary>
/// A pagination together with the sort criteria of the query.
/// </summary>
public interface ISortablePagination
{
    IPagination Pagination { get; }

    IDictionary<object, object>? CustomItems { get; set; }
}
