/*
 * Drains an async sequence into a pooled list in source order, disposing the enumerator when the
 * loop ends or throws.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Collections.Pooled;

static class AsyncEnumerableExtensions
{
    #region Public-Iteration

    public static async Task<PooledList<T>> ToPooledListAsync<T>(this IAsyncEnumerable<T> source)
    {
        PooledList<T> list = [];
        IAsyncEnumerator<T> enumerator = source.GetAsyncEnumerator();

        await using (enumerator) {
            while (await enumerator.MoveNextAsync()) {
                T item = enumerator.Current;
                list.Add(item);
            }
        }
        // An empty source yields an empty list.
        return list;
    }

    #endregion
}
