/*
 * Splits an async stream into batches of poolingsize items and awaits the selector on each batch,
 * yielding its results in order. Items left over when the input ends form one final smaller batch.
 */
using Collections.Pooled;

namespace Priravio.Core.PriravioDDD;

internal partial class BucketSelector
{
    public async IAsyncEnumerable<TReturn> SelectBucket<TParam, TReturn>(
        IAsyncEnumerable<TParam> tokens, Func<IList<TParam>, Task<IEnumerable<TReturn>>> selector,
        int poolingsize)
    {
        using var pooling = new PooledList<TParam>(poolingsize);
        await foreach (var token in tokens)
        {
            pooling.Add(token);
            if (pooling.Count != poolingsize) continue;
            // The selector gets the reused pooled list, which is cleared right after, so it must
            // not keep the reference.
            var rt = await selector(pooling);
            if (rt != null)
                foreach (var eachReturn in rt) yield return eachReturn;

            pooling.Clear();
        }

        // Seven items with size three give batches of three, three, then one here.
        if (pooling.Count <= 0) yield break;
        {
            var rt = await selector(pooling);
            if (rt != null)
                foreach (var eachReturn in rt) yield return eachReturn;

            pooling.Clear();
        }
    }
}
