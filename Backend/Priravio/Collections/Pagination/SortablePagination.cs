using System;
using System.Collections.Generic;

namespace Priravio.Collections.Pagination;

/// <summary>
/// A pagination sorted by the keys of <typeparamref name="T"/>.
/// </summary>
public class SortablePagination<T> : ISortablePagination where T : Enum
{
    public SortablePagination(IPagination pagination)
    {
        Pagination = pagination;
    }

    public IPagination Pagination { get; }

    public IDictionary<object, object>? CustomItems { get; set; }
}
