/*
 * Linear-search helpers for ImmutableArray: FindIndex gives the first index that matches a
 * predicate, and RemoveFirst uses it to drop that one element.
 */
#nullable disable
using System.Collections.Immutable;

internal static class ImmutableArrayExtensions
{
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static ImmutableArray<T> RemoveFirst<T>(this ImmutableArray<T> array, System.Func<T, bool> predicate)
    {
        int index = FindIndex<T>(array, predicate);
        // With no match, the input array is returned as it is.
        if (index == -1) return array;
        return array.RemoveAt(index);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static int FindIndex<T>(this ImmutableArray<T> array, System.Func<T, bool> predicate)
    {
        for (int i = 0; i < array.Length; i++)
        {
            // The search stops at the first match, so RemoveFirst keeps later duplicates; an empty
            // array gives -1.
            if (predicate(array[i])) return i;
        }

        return -1;
    }
}
