using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Full outer join extensions for sequences.
/// </summary>
internal static class eval_aj9
{
    /// <summary>
    /// Full Outer Group Join.
    /// </summary>
    /// <typeparam name="TResult">The type of the result.</typeparam>
    /// <typeparam name="TA">The type of the t1.</typeparam>
    /// <typeparam name="TB">The type of the t2.</typeparam>
    /// <typeparam name="TKey">The type of the t key.</typeparam>
    /// <param name="first">The collection a.</param>
    /// <param name="second">The collection b.</param>
    /// <param name="firstKeySelector">The key selector for collection a.</param>
    /// <param name="secondKeySelector">The key selector for collection b.</param>
    /// <param name="resultSelector">The result selector.</param>
    /// <param name="comparer">The comparer.</param>
    /// <returns>IEnumerable&lt;TResult&gt;.</returns>
    public static IEnumerable<TResult> FullOuterGroupJoin<TA, TB, TKey, TResult>(this IEnumerable<TA> first, IEnumerable<TB> second, Func<TA, TKey> firstKeySelector, Func<TB, TKey> secondKeySelector, Func<IEnumerable<TA>, IEnumerable<TB>, TKey, TResult> resultSelector, IEqualityComparer<TKey> comparer = null)
    {
        comparer ??= EqualityComparer<TKey>.Default;
        var paa = first.ToLookup(firstKeySelector, comparer);
        var pab = second.ToLookup(secondKeySelector, comparer);
        var keys = new HashSet<TKey>(paa.Select(p => p.Key), comparer);
        keys.UnionWith(pab.Select(p => p.Key));

        return keys.Select(p => new { xo = p, xa = paa[p] })
            .Select(pac => new { xo = pac, xb = pab[pac.xo] })
            .Select(pad => resultSelector(pad.xo.xa, pad.xb, pad.xo.xo));
    }

    ///<summary>
    /// 全外部結合を行います。
    ///</summary>
    /// <typeparam name="TResult">The type of the result.</typeparam>
    /// <typeparam name="TA">結合するシーケンスAの要素の型</typeparam>
    /// <typeparam name="TB">結合するシーケンスBの要素の型</typeparam>
    /// <typeparam name="TKey">結合キーの型</typeparam>
    ///<param name="first">結合するシーケンスA</param>
    ///<param name="second">結合するシーケンスB</param>
    ///<param name="firstKeySelector">結合キーを返すキーセレクタ関数A</param>
    ///<param name="secondKeySelector">結合キーを返すキーセレクタ関数B</param>
    ///<param name="resultSelector">
    ///結合した要素の組ごとに結果を作成する関数。
    ///関数の引数は以下の通り
    ///A:結合先テーブルAの要素
    ///B:結合先テーブルBの要素
    ///Key:結合キー
    ///</param>
    /// <param name="defaultA">Aに結合相手が存在しない場合に使用する値</param>
    /// <param name="defaultB">Bに結合相手が存在しない場合に使用する値</param>
    /// <param name="comparer">The comparer.</param>
    /// <returns>IEnumerable&lt;TResult&gt;.</returns>
    public static IEnumerable<TResult> FullOuterJoin<TA, TB, TKey, TResult>(this IEnumerable<TA> first, IEnumerable<TB> second, Func<TA, TKey> firstKeySelector, Func<TB, TKey> secondKeySelector, Func<TA, TB, TKey, TResult> resultSelector, TA defaultA = default, TB defaultB = default, IEqualityComparer<TKey> comparer = null)
    {
        comparer ??= EqualityComparer<TKey>.Default;
        var paa = first.ToLookup(firstKeySelector, comparer);
        var pab = second.ToLookup(secondKeySelector, comparer);
        var keys = new HashSet<TKey>(paa.Select(p => p.Key), comparer);
        keys.UnionWith(pab.Select(p => p.Key));

        return keys.SelectMany(p => paa[p].DefaultIfEmpty(defaultA), (p, q) => new { xo = p, xa = q })
            .SelectMany(p => pab[p.xo].DefaultIfEmpty(defaultB), (p, q) => resultSelector(p.xa, q, p.xo));
    }
}
