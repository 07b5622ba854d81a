using System;
using System.Collections.Generic;

/// <summary>
/// List helpers.
/// </summary>
internal static class ListHelper
{
    /// <summary>The index of the first item of <paramref name="list"/> that matches, or -1.</summary>
    public static int FindIndex<T>(IList<T> list, Predicate<T> match)
    {
        ArgumentNullException.ThrowIfNull(list, "list");
        ArgumentNullException.ThrowIfNull(match, "match");
        for (int i = 0; i < list.Count; i++)
        {
            if (match(list[i]))
            {
                return i;
            }
        }
        return -1;
    }
}
