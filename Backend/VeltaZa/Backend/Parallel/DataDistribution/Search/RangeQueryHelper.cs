/*
 * Runs a range query by handing the query, the distribution and a per-batch callback to a runner
 * built by a factory. The factory is built from the gRPC provider on the first call and kept in a
 * static field for later calls. A local helper splits one node's items into batches of at most
 * bulkSize and streams each batch's results in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Collections.Pooled;
using Priravio.Diagnostics;
using VeltaZa.Backend.Common;
using VeltaZa.Backend.Parallel.DataDistribution.Search.RangeQueryServiceRunner;
using VeltaZa.Core.ReferenceLibrary.QueryLanguages;
using VeltaZa.RefLibrary.DistributionRpcServices.SearchServices;
using VeltaZa.RefLibrary.Instances;
using VeltaZa.RefLibrary.QueryLanguages;
using VeltaZa.RefLibrary.Utility;

namespace VeltaZa.Backend.Parallel.DataDistribution.Search;

/// <summary>
/// RangeQuery 实现。
/// </summary>
public static partial class RangeQueryHelper
{
    /// <summary>
    /// Null until the first DoQueryAsync call; after that, every call reuses the same factory.
    /// </summary>
    private static RangeQueryRunnerFactory? runnerFactory;
    #region DoQueryAsync
    /// <summary>
    /// 并行通配数据服务，对每块节点进行一次遍历。
    /// </summary>
    /// <param name="queryAst">过滤语句。</param>
    /// <param name="distribution">片区</param>
    /// <param name="func">具体过程，参数为分批后的节点实例数组。</param>
    /// <typeparam name="T">分裂块数据类型。</typeparam>
    /// <returns>期约。</returns>
    public static Task DoQueryAsync<T>(IQueryAst queryAst, Distribution distribution, Func<T[], Task> func)
    {
        Assertion.NotNull(queryAst);
        Assertion.NotNull(distribution);
        Assertion.NotNull(func);
        // The factory is built from this provider, so the provider must be set before the first
        // query.
        Assertion.NotNull(NetReflector.NetModule.GrpcProvider);
        runnerFactory ??= new RangeQueryRunnerFactory(NetReflector.NetModule.GrpcProvider);
        // BuildRunner returns a delegate, which is invoked at once; its task is returned without
        // awaiting.
        return runnerFactory.BuildRunner<T>()(queryAst, distribution, func);

        // 对单节点的数据进行分批迭代。
        static async IAsyncEnumerable<TResult> BatchIterationAsync<TResult, TSource>(
            TSource source,
            int bulkSize,
            Func<ICollection<T>, IAsyncEnumerable<TResult>> batchFunc) where TSource : IEnumerable<T>
        {
            // The count is known only if it can be read without enumerating; otherwise the size
            // checks are skipped and a buffered path runs.
            bool counted = source.TryGetNonEnumeratedCount(out int count);
            if (counted && count == 0)
            {
                yield break;
            }

            if (counted && count <= bulkSize)
            {
                // 数量已知且不超过一批时，直接整体处理。
                var collection = source as ICollection<T>;
                using PooledList<T>? pooled = collection == null ? source.ToPooledList() : null;
                ICollection<T>? finalList = collection ?? pooled;
                Assertion.Assert(finalList == null || finalList.Count <= bulkSize);
                // If batchFunc returns null, there is nothing to iterate and the batch yields no
                // results.
                if (batchFunc(finalList!) is { } results)
                {
                    await foreach (TResult item in results)
                    {
                        yield return item;
                    }
                }
                yield break;
            }

            if (source is ICollection<T> sourceCollection)
            {
                // 集合按偏移分页处理。
                using var buffer = new PooledList<T>(bulkSize);
                int offset = 0;
                while (true)
                {
                    // Each page skips again from the start. With bulkSize 100 and 250 items,
                    // offsets 0, 100 and 200 give 100, 100 and 50 items, and offset 300 gives an
                    // empty page that ends the loop.
                    var page = sourceCollection.Skip(offset).Take(bulkSize);
                    buffer.Clear();
                    buffer.AddRange(page);
                    if (!buffer.Any())
                    {
                        yield break;
                    }
                    // The same buffer is passed each time, and its results are drained before the
                    // buffer is cleared for the next page.
                    if (batchFunc(buffer) is { } pageResults)
                    {
                        await foreach (TResult item in pageResults)
                        {
                            yield return item;
                        }
                    }
                    offset += bulkSize;
                }
            }
            else
            {
                // 其他序列逐项缓冲，满一批处理一次。
                using var buffer = new PooledList<T>(bulkSize);
                foreach (T element in source)
                {
                    buffer.Add(element);
                    // With bulkSize 100 and 250 items, batches go out after items 100 and 200, and
                    // the last 50 are handled after the loop.
                    if (buffer.Count != bulkSize)
                    {
                        continue;
                    }
                    if (batchFunc(buffer) is { } batchResults)
                    {
                        await foreach (TResult item in batchResults)
                        {
                            yield return item;
                        }
                    }
                    buffer.Clear();
                }

                // Sends the final partial batch that never reached bulkSize.
                if (buffer.Count > 0)
                {
                    if (batchFunc(buffer) is { } restResults)
                    {
                        await foreach (TResult item in restResults)
                        {
                            yield return item;
                        }
                    }
                    buffer.Clear();
                }
            }
        }
    }
    #endregion
}
