using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

/// <summary>
/// Runs a list in batches, at most <c>parallelism</c> at a time (one batch for each), and answers the batches' results in
/// the order of the list (the search result composer maps its hits so).
/// </summary>
internal static class ParallelBatchRunner
{
    public static async IAsyncEnumerable<TOut> RunBatchesAsync<TIn, TOut>(IList<TIn> items,
        Func<(IList<TIn> a, int b), Task<IAsyncEnumerable<TOut>>> run, int parallelism)
    {
        if (items.Count == 0)
        {
            yield break;
        }
        int size = (items.Count + Math.Max(1, parallelism) - 1) / Math.Max(1, parallelism);
        IList<TIn>[] batches = items.Chunk(size).Select(batch => (IList<TIn>)batch).ToArray();
        Task<List<TOut>>[] tasks = batches
            .Select((batch, index) => Task.Run(async () => await SequenceExtensions.eval_a(await run((batch, index)))))
            .ToArray();
        foreach (Task<List<TOut>> task in tasks)
        {
            foreach (TOut result in await task)
            {
                yield return result;
            }
        }
    }
}
