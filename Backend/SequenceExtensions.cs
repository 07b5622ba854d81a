/*
 * Static helpers over arrays, lists and sequences that convert elements, count and filter, edit
 * lists in place, build dictionaries and copy ranges. The class holds no state, so the methods can
 * be called in any order. Most methods stand alone. The exceptions are that the short AddOrReplace
 * overload forwards to the long one, and that Copy asks GetUnderlyingArray for a raw array behind
 * the destination so it can use array copying, falling back to indexer writes when there is none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Priravio.Core;
using Priravio.Core.Miscellaneous.Buckets;

internal static class SequenceExtensions
{
    /// <summary>
    /// Eager: the whole array is projected at once into a new array of equal length, and the source
    /// is left unchanged.
    /// </summary>
    public static TResult[] ConvertAll<TSource, TResult>(this TSource[] source, Func<TSource, TResult> converter)
    {
        ArgumentNullException.ThrowIfNull(source, "source");
        ArgumentNullException.ThrowIfNull(converter, "converter");
        return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(source, converter));
    }

    public static List<TResult> ConvertAll<TSource, TResult>(this List<TSource> source, Func<TSource, TResult> converter)
    {
        ArgumentNullException.ThrowIfNull(source, "source");
        ArgumentNullException.ThrowIfNull(converter, "converter");
        return System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select(source, converter));
    }

    /// <summary>
    /// The result is a new List&lt;TResult&gt; returned through the IList interface, whatever
    /// concrete list was passed in.
    /// </summary>
    public static IList<TResult> ConvertAll<TSource, TResult>(this IList<TSource> source, Func<TSource, TResult> converter)
    {
        ArgumentNullException.ThrowIfNull(source, "source");
        ArgumentNullException.ThrowIfNull(converter, "converter");
        return System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select(source, converter));
    }

    /// <summary>
    /// Stops as soon as the count passes maximum, so long or endless sequences are not read to the
    /// end. With maximum 2 and five items it returns false after the third item. An empty source
    /// returns true even for a negative maximum.
    /// </summary>
    public static bool HasAtMost<T>(this IEnumerable<T> source, int maximum)
    {
        int seen = 0;
        using (IEnumerator<T> enumerator = source.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                _ = enumerator.Current;
                seen++;
                if (seen > maximum)
                {
                    return false;
                }
            }
        }
        return true;
    }

    public static IEnumerable<T> WhereWithIndex<T>(this IEnumerable<T> source, Func<T, int, bool> predicate)
    {
        // Starting at -1 gives the first item index 0. The index counts every item, not only those
        // that pass, and filtering is lazy.
        int index = -1;
        foreach (T item in source)
        {
            index++;
            if (predicate(item, index))
            {
                yield return item;
            }
        }
    }

    /// <summary>
    /// Copies up to length items, stopping early if the source ends. When the destination has no
    /// underlying array, each item is written through the destination's indexer.
    /// </summary>
    public static void Copy<T>(IList<T> source, int sourceIndex, IList<T> destination, int destinationIndex, int length)
    {
        int count = source.Count;
        T[] destinationArray = GetUnderlyingArray(destination);
        if (destinationArray == null)
        {
            int sourcePosition = sourceIndex;
            int copied = 0;
            while (sourcePosition < count && copied < length)
            {
                destination[destinationIndex + copied] = source[sourcePosition];
                sourcePosition++;
                copied++;
            }
            return;
        }
        // With both sides backed by arrays, Array.Copy does the work and throws if either range
        // falls outside its array.
        T[] sourceArray = source as T[];
        if (sourceArray != null)
        {
            Array.Copy(sourceArray, sourceIndex, destinationArray, destinationIndex, length);
            return;
        }
        // A full-length copy goes through the source's own CopyTo into the destination array.
        if (length == count)
        {
            source.CopyTo(destinationArray, destinationIndex);
            return;
        }
        int position = sourceIndex;
        int written = 0;
        while (position < count && written < length)
        {
            // SetValue writes through the non-generic Array API, so value types are boxed on each
            // write.
            destinationArray.SetValue(source[position], destinationIndex + written);
            position++;
            written++;
        }
    }

    /// <summary>
    /// Returns the argument itself if it is an array. For a BucketListSegment it follows the chain
    /// of Bucket properties until it reaches something that is not a BucketListSegment, and returns
    /// that as an array or null. Any other type also gives null.
    /// </summary>
    internal static T[] GetUnderlyingArray<T>(IEnumerable<T> source)
    {
        T[] array = source as T[];
        if (array != null)
        {
            return array;
        }
        BucketListSegment<T> wrapper = source as BucketListSegment<T>;
        if (wrapper == null)
        {
            return null;
        }
        IList<T> inner = wrapper;
        BucketListSegment<T> nested;
        while ((nested = inner as BucketListSegment<T>) != null)
        {
            inner = nested.Bucket;
        }
        return inner as T[];
    }

    public static ListSegment<T> AsListSegment<T>(this T[] array, int offset, int count)
    {
        return new ListSegment<T>(array, offset, count);
    }

    public static ArraySegment<T> AsSegment<T>(this T[] array, int offset, int count)
    {
        return new ArraySegment<T>(array, offset, count);
    }

    /// <summary>
    /// Awaits the whole async stream and buffers every item, so the task completes only after the
    /// source ends.
    /// </summary>
    public static async Task<List<T>> eval_a<T>(this IAsyncEnumerable<T> source)
    {
        List<T> list = new List<T>();
        await foreach (T item in source)
        {
            list.Add(item);
        }
        return list;
    }

    /// <summary>
    /// Returns the zero-based position of the first match, or -1 if nothing matches; later items
    /// are not read.
    /// </summary>
    public static int FindIndex<T>(this IEnumerable<T> source, Predicate<T> match)
    {
        int index = 0;
        using (IEnumerator<T> enumerator = source.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                T item = enumerator.Current;
                if (match(item))
                {
                    return index;
                }
                index++;
            }
        }
        return -1;
    }

    /// <summary>
    /// Only the first match is removed, and the scan stops there.
    /// </summary>
    public static bool RemoveFirst<T>(this IList<T> list, Func<T, bool> predicate)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (predicate(list[i]))
            {
                list.RemoveAt(i);
                return true;
            }
        }
        return false;
    }

    public static bool RemoveWhere<T>(this IList<T> list, Func<T, bool> predicate)
    {
        // Matches are copied to an array before any removal so the list is not changed while Where
        // is still enumerating it.
        T[] matches = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Where(list, predicate));
        for (int i = 0; i < matches.Length; i++)
        {
            T item = matches[i];
            // Remove takes out the first element equal to the match. With duplicate equal values,
            // each match removes one occurrence, so the number removed equals the number matched.
            list.Remove(item);
        }
        return matches.Length != 0;
    }

    public static void AddOrReplace<T>(this IList<T> list, Predicate<T> match, T item)
    {
        list.AddOrReplace(match, item, -1);
    }

    public static void AddOrReplace<T>(this IList<T> list, Predicate<T> match, T item, int insertIndex)
    {
        // An index of -1 means nothing matched; otherwise the first match is overwritten in place
        // and the list length does not change.
        int index = ListHelper.FindIndex(list, match);
        if (index != -1)
        {
            list[index] = item;
            return;
        }
        // insertIndex -1, as passed by the short overload, means append at the end.
        if (insertIndex != -1)
        {
            list.Insert(insertIndex, item);
        }
        else
        {
            list.Add(item);
        }
    }

    public static void eval_a<T>(this IList<T> list, IEnumerable<T> collection)
    {
        if (list == null)
        {
            throw new ArgumentNullException("list");
        }
        if (collection == null)
        {
            throw new ArgumentNullException("collection");
        }
        // A List<T> takes the AddRange path; any other IList gets one Add per item.
        List<T> concreteList = list as List<T>;
        if (concreteList != null)
        {
            concreteList.AddRange(collection);
            return;
        }
        using (IEnumerator<T> enumerator = collection.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                T item = enumerator.Current;
                list.Add(item);
            }
        }
    }

    public static Dictionary<TKey, TValue> BuildDictionary<TSource, TKey, TValue>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, Func<TSource, TValue> valueSelector, IEqualityComparer<TKey> comparer)
    {
        // The dictionary's initial capacity comes from EnumerableExtensions.GetCount.
        Dictionary<TKey, TValue> dictionary = new Dictionary<TKey, TValue>(EnumerableExtensions.GetCount(source), comparer);
        using (IEnumerator<TSource> enumerator = source.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                TSource item = enumerator.Current;
                // Indexer assignment means a repeated key overwrites the earlier value instead of
                // throwing, so the last item wins. For keys "a","b","a" the result has two
                // entries, with "a" from the third item.
                dictionary[keySelector(item)] = valueSelector(item);
            }
        }
        return dictionary;
    }

    public static Dictionary<TKey, TSource> BuildDictionary<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, IEqualityComparer<TKey> comparer)
    {
        Dictionary<TKey, TSource> dictionary = new Dictionary<TKey, TSource>(EnumerableExtensions.GetCount(source), comparer);
        using (IEnumerator<TSource> enumerator = source.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                TSource item = enumerator.Current;
                dictionary[keySelector(item)] = item;
            }
        }
        return dictionary;
    }

    /// <summary>
    /// Uses the default comparer for TKey, and a later item with the same key replaces an earlier
    /// one.
    /// </summary>
    public static Dictionary<TKey, TSource> BuildDictionary<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
    {
        Dictionary<TKey, TSource> dictionary = new Dictionary<TKey, TSource>(EnumerableExtensions.GetCount(source));
        using (IEnumerator<TSource> enumerator = source.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                TSource item = enumerator.Current;
                dictionary[keySelector(item)] = item;
            }
        }
        return dictionary;
    }

    /// <summary>
    /// Returns a view of the first count items over the same list rather than a copy.
    /// </summary>
    public static IList<T> Head<T>(IList<T> list, int count)
    {
        return new ListSegment<T>(list, 0, count);
    }

    /// <summary>
    /// Null entries count as zero, and a null or empty array of sequences returns 0. For sequences
    /// of 2, null and 3 items the total is 5.
    /// </summary>
    public static int TotalCount<T>(params IEnumerable<T>[] sequences)
    {
        int total;
        int i;
        if (sequences != null && sequences.Length != 0)
        {
            total = 0;
            for (i = 0; i < sequences.Length; i++)
            {
                int previous = total;
                int current = ((sequences[i] != null) ? EnumerableExtensions.GetCount(sequences[i]) : 0);
                total = previous + current;
            }
            return total;
        }
        return 0;
    }

    /// <summary>
    /// Returns null, not an empty list, when no sequences are given. Items keep their order,
    /// sequence by sequence.
    /// </summary>
    public static List<T> Concatenate<T>(params IEnumerable<T>[] sequences)
    {
        if (sequences != null && sequences.Length != 0)
        {
            List<T> result = new List<T>();
            for (int i = 0; i < sequences.Length; i++)
            {
                result.AddRange(sequences[i]);
            }
            return result;
        }
        return null;
    }
}
