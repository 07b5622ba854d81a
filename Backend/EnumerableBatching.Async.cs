using System;
using System.Collections.Generic;
using System.Linq;

internal partial class EnumerableBatching
{
    /// <summary>
    /// Runs the selector over the source in batches of <paramref name="batchSize"/> and yields what each batch yields. The
    /// source is read whole first, so a batch that changes what the source's query selects leaves the later batches as
    /// they were.
    /// </summary>
    internal static async IAsyncEnumerable<TResult> SelectManyInBatchesAsync<TSource, TResult>(IEnumerable<TSource> source,
        Func<IList<TSource>, IAsyncEnumerable<TResult>> selector, int batchSize = 500)
    {
        var items = source.ToList();
        for (int offset = 0; offset < items.Count; offset += batchSize)
        {
            await foreach (var result in selector(items.GetRange(offset, Math.Min(batchSize, items.Count - offset))))
            {
                yield return result;
            }
        }
    }
}
