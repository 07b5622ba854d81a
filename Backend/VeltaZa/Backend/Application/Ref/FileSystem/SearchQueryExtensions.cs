using System;
using System.Collections.Generic;
using System.Linq;

namespace VeltaZa.Backend.Application.Ref.FileSystem;

/// <summary>Checks on the parts of a file search query (no fields means all fields).</summary>
internal static class SearchQueryExtensions
{
    public static bool HasField(SearchField[]? fields, SearchField field)
    {
        return fields is not { Length: > 0 } || fields.Contains(field);
    }

    public static bool HasAny<T>(IEnumerable<T>? items, Func<T, bool> predicate)
    {
        return items is not null && items.Any(predicate);
    }

    public static bool IsEmpty<T>(IEnumerable<T>? items)
    {
        return items is null || !items.Any();
    }
}
