/*
 * Splits a sequence into lists of at most batchSize items, passes each list to a selector, and
 * lazily yields the selector's results in order, skipping null results. If the count is known
 * without enumerating and fits in one batch, the selector is called once, reusing the source when
 * it is already a list. Collections are paged with Skip/Take into a reused pooled list, and other
 * sequences are buffered item by item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Collections.Pooled;

internal partial class EnumerableBatching
{
    internal static IEnumerable<TResult> SelectManyInBatches<TSource, TResult, TCollection>(
        TCollection source,
        int batchSize,
        Func<IList<TSource>, IEnumerable<TResult>> selector)
        where TCollection : IEnumerable<TSource>
    {
        // A known count lets empty or small sources take a shortcut without enumerating them.
        bool hasCount = Enumerable.TryGetNonEnumeratedCount<TSource>(source, out int count);
        if (hasCount && count == 0)
        {
            yield break;
        }

        if (hasCount && count <= batchSize)
        {
            IList<TSource> list = source as IList<TSource>;
            // When the source is already a list, pooled is null and the using block has nothing to
            // dispose.
            using (PooledList<TSource> pooled = list != null ? null : source.ToPooledList())
            {
                IEnumerable<TResult> results = selector(list ?? pooled);
                if (results != null)
                {
                    foreach (TResult result in results)
                    {
                        yield return result;
                    }
                }
            }

            yield break;
        }

        ICollection<TSource> collection = source as ICollection<TSource>;
        if (collection != null)
        {
            int offset = 0;
            using (PooledList<TSource> batch = new PooledList<TSource>(batchSize))
            {
                while (true)
                {
                    // For 25 items and batchSize 10, offsets 0, 10 and 20 give 10, 10 and 5 items,
                    // and offset 30 gives an empty batch that ends the loop, so the code below
                    // never runs for collections.
                    IEnumerable<TSource> chunk = collection.Skip(offset).Take(batchSize);
                    batch.Clear();
                    batch.AddRange(chunk);
                    if (!batch.Any())
                    {
                        yield break;
                    }

                    // The same pooled list is cleared and refilled for each batch, so its contents
                    // change after each batch's results are consumed.
                    IEnumerable<TResult> results = selector(batch);
                    if (results != null)
                    {
                        foreach (TResult result in results)
                        {
                            yield return result;
                        }
                    }

                    offset += batchSize;
                }
            }
        }

        using (PooledList<TSource> batch = new PooledList<TSource>(batchSize))
        {
            foreach (TSource item in source)
            {
                batch.Add(item);
                // The selector runs only when the buffer is full.
                if (batch.Count != batchSize)
                {
                    continue;
                }

                IEnumerable<TResult> results = selector(batch);
                if (results != null)
                {
                    foreach (TResult result in results)
                    {
                        yield return result;
                    }
                }

                batch.Clear();
            }

            // Handles the partial tail: for 25 items and batchSize 10, five items remain here.
            if (batch.Count > 0)
            {
                IEnumerable<TResult> results = selector(batch);
                if (results != null)
                {
                    foreach (TResult result in results)
                    {
                        yield return result;
                    }
                }

                batch.Clear();
            }
        }
    }
}
