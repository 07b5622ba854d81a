using System;
using System.Linq;

namespace VeltaZa.Backend.Search.Engine2;

/// <summary>
/// Joins what two hits of the same file hold (evidences, the engines that found it), each once.
/// </summary>
internal static class SearchResultMerging
{
    public static T[] Merge<T>(T[] target, T[] source)
    {
        if (source == null || source.Length == 0)
        {
            return target;
        }

        return (target ?? Array.Empty<T>()).Union(source).ToArray();
    }
}
