/*
 * Full outer joins two sequences by key: each input is grouped into a lookup, and every key found
 * on either side is visited once. OuterJoin passes the selector each key's whole groups, while
 * FullOuterJoin emits one result per pairing and fills an empty side with a default. Inputs are
 * read at call time, but the selector runs only on enumeration.
 */
using System.Collections.Generic;
using System.Linq;

internal static class JoinExtensions
{
    public static IEnumerable<TResult> OuterJoin<TA, TB, TKey, TResult>(
        this IEnumerable<TA> listA, IEnumerable<TB> listB,
        System.Func<TA, TKey> keySelectorA, System.Func<TB, TKey> keySelectorB,
        System.Func<IEnumerable<TA>, IEnumerable<TB>, TKey, TResult> resultSelector,
        IEqualityComparer<TKey>? comparer = null)
    {
        // One comparer drives both lookups and the key set, so keys match the same way everywhere.
        comparer ??= EqualityComparer<TKey>.Default;

        var lookupA = listA.ToLookup(keySelectorA, comparer);
        var lookupB = listB.ToLookup(keySelectorB, comparer);

        // The union of keys from both list's lookup value.
        var keys = new HashSet<TKey>(lookupA.Select(p => p.Key), comparer);
        keys.UnionWith(lookupB.Select(p => p.Key));

        // A lookup yields an empty group for an absent key, so either side may be empty.
        var joins = from key in keys
                    let xa = lookupA[key]
                    let xb = lookupB[key]
                    select resultSelector(xa, xb, key);

        return joins;
    }

    public static IEnumerable<TResult> FullOuterJoin<TA, TB, TKey, TResult>(
        this IEnumerable<TA> listA, IEnumerable<TB> listB,
        System.Func<TA, TKey> keySelectorA, System.Func<TB, TKey> keySelectorB,
        System.Func<TA, TB, TKey, TResult> resultSelector,
        TA defaultA = default!, TB defaultB = default!,
        IEqualityComparer<TKey>? comparer = null)
    {
        comparer ??= EqualityComparer<TKey>.Default;

        var lookupA = listA.ToLookup(keySelectorA, comparer);
        var lookupB = listB.ToLookup(keySelectorB, comparer);

        // The union of keys from both list's lookup value.
        var keys = new HashSet<TKey>(lookupA.Select(p => p.Key), comparer);
        keys.UnionWith(lookupB.Select(p => p.Key));

        // Per key this is a cross product: 2 A and 3 B items give 6 results, and 2 A items with no
        // B items give 2, each paired with defaultB.
        var joins = from key in keys
                    from xa in lookupA[key].DefaultIfEmpty(defaultA)
                    from xb in lookupB[key].DefaultIfEmpty(defaultB)
                    select resultSelector(xa, xb, key);

        return joins;
    }
}
