/*
 * Splits a list of items across worker tasks and hands back one task per item. GetCoreCount picks
 * how many partitions to use, the RunPartitioned overloads cut the list into contiguous index
 * ranges and start one Task.Run per range, and each RunPartition walks its range in order. Results
 * go into TaskCompletionSource objects indexed by item position, so the returned tasks are
 * available before any work finishes. The Action overload reuses the synchronous Func overload by
 * returning a dummy 1.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Priravio.Core.Algorithm;
using Priravio.Core.Internal;

internal class Partitioner
{
    #region Public Methods and Operators

    /// <summary>
    /// Returns cores_ enumerators from the framework partitioner, or an empty list when there are
    /// no items and no explicit core limit.
    /// </summary>
    public static IList<IEnumerator<TItem>> GetPartitions<TItem>(IList<TItem> items, int? maxCores = null)
    {
        int count = items.Count(), cores_ = GetCoreCount(count, maxCores);
        if (cores_ == 0 && maxCores == null)
        {
            return new List<IEnumerator<TItem>>();
        }

        // Fully qualified because this class is itself named Partitioner and would otherwise
        // shadow the framework type.
        return System.Collections.Concurrent.Partitioner.Create(items).GetPartitions(cores_);
    }

    /// <summary>
    /// Async variant: items within one partition run one after another, each starting only after
    /// the previous item's task.
    /// </summary>
    public static IList<Task<TResult>> RunPartitioned<TItem, TResult>(
        IList<TItem> items, Func<TItem, int, int, Task<TResult>> bodyFactory, int? maxCores = default)
    {
        int count = items.Count();
        if (count == 0)
        {
            return new List<Task<TResult>>();
        }

        int cores = GetCoreCount(count, maxCores);

        // One completion source per item, indexed by item position, so each result stays tied to
        // its item whichever partition runs it.
        TaskCompletionSource<TResult>[] attachedTasks = CreateCompletionSources<TResult>(count);

        if (cores < count)
        {
            // Contiguous ranges, with the remainder going to the last partition: count 10 and
            // cores 4 give 0-1, 2-3, 4-5 and 6-9.
            int dataPerCore = count / cores, extra = count % cores;
            for (int core = 0; core < cores; core++)
            {
                // Copied into locals because the for variable core is shared by every lambda the
                // loop creates.
                int partitionIndex = core, startIndex = core * dataPerCore, endIndex = startIndex + dataPerCore - 1;
                if (core == cores - 1)
                {
                    endIndex += extra;
                }

                Task.Run(() => RunPartition(attachedTasks, bodyFactory, items, partitionIndex, startIndex, endIndex));
            }
        }
        else
        {
            // With at least as many cores as items, each item gets its own task and partition
            // index equal to its position.
            for (int i = 0; i < count; i++)
            {
                int i1 = i;
                Task.Run(() => RunPartition(attachedTasks, bodyFactory, items, i1, i1, i1));
            }
        }

        // The workers are not awaited here; callers observe completion through the returned tasks.
        return new eval_alt<TaskCompletionSource<TResult>, Task<TResult>>(attachedTasks, x => x.Task, 0, count);
    }

    private static TaskCompletionSource<TResult>[] CreateCompletionSources<TResult>(int itemCount)
    {
        TaskCompletionSource<TResult>[] tasks = new TaskCompletionSource<TResult>[itemCount];
        for (int i = 0; i < itemCount; i++)
        {
            tasks[i] = new TaskCompletionSource<TResult>();
        }

        return tasks;
    }

    /// <summary>
    /// The body's third argument receives the partition index, not a count.
    /// </summary>
    public static IList<Task> RunPartitioned<TItem>(
        IList<TItem> items, Action<TItem, int, int> bodyFactory, int? maxCores = null)
    {
        if (items.Count == 0)
        {
            return new Task[0];
        }

        IList<Task<int>> attachedTasks = RunPartitioned(
            items, (item, index, count) =>
                {
                    bodyFactory(item, index, count);
                    return 1;
                }, maxCores);

        return new eval_alt<Task<int>, Task>(attachedTasks, x => x, 0, attachedTasks.Count);
    }

    /// <summary>
    /// Synchronous variant with the same partitioning as the async overload above.
    /// </summary>
    public static IList<Task<TResult>> RunPartitioned<TItem, TResult>(
        IList<TItem> items, Func<TItem, int, int, TResult> bodyFactory, int? maxCores = null)
    {
        int count = items.Count;
        if (count == 0)
        {
            return new Task<TResult>[0];
        }

        int cores = GetCoreCount(count, maxCores);

        TaskCompletionSource<TResult>[] attachedTasks = CreateCompletionSources<TResult>(count);

        if (cores < count)
        {
            int dataPerCore = count / cores, extra = count % cores;
            for (int core = 0; core < cores; core++)
            {
                int partitionIndex = core, startIndex = core * dataPerCore, endIndex = startIndex + dataPerCore - 1;
                if (core == cores - 1)
                {
                    endIndex += extra;
                }

                Task.Run(() => RunPartition(attachedTasks, bodyFactory, items, partitionIndex, startIndex, endIndex));
            }
        }
        else
        {
            for (int i = 0; i < count; i++)
            {
                int i1 = i;
                Task.Run(() => RunPartition(attachedTasks, bodyFactory, items, i1, i1, i1));
            }
        }

        return new eval_alt<TaskCompletionSource<TResult>, Task<TResult>>(attachedTasks, x => x.Task, 0, count);
    }

    private static void RunPartition<TItem, TResult>(
        TaskCompletionSource<TResult>[] tasks, Func<TItem, int, int, Task<TResult>> bodyFactory,
        IList<TItem> items, int partitionIndex, int startIndex, int endIndex)
    {
        Task<TResult> currentTask = null;
        for (int i = startIndex; i <= endIndex; i++)
        {
            // A fresh index and item per iteration, because the continuation lambda runs later and
            // must not see the shared loop variable i.
            int index = i;
            TItem item = items[index];

            Task<TResult> task;
            try
            {
                // The first item starts directly; each later item is chained onto the previous
                // item's task.
                task = currentTask == null ? bodyFactory(item, index, partitionIndex) :
                    NonStandardExtensions.ContinueWith<TResult, TResult>(
                        currentTask, () => bodyFactory(item, index, partitionIndex), TaskContinuationOptions.None);
            }
            catch (Exception ex)
            {
                // A synchronous throw from bodyFactory becomes a faulted task, so the item's
                // source still receives the exception and the chain can go on.
                TaskCompletionSource<TResult> failed = new TaskCompletionSource<TResult>();
                failed.SetException(ex);
                task = failed.Task;
            }

            NonStandardExtensions.Link<TResult>(tasks[index], task);

            currentTask = task;
        }
    }

    private static void RunPartition<TItem, TResult>(
        TaskCompletionSource<TResult>[] tasks, Func<TItem, int, int, TResult> bodyFactory, IList<TItem> items,
        int partitionIndex, int startIndex, int endIndex)
    {
        // Items in the range run in order; a failure only faults that item's source and the loop
        // moves on to the next item.
        for (int i = startIndex; i <= endIndex; i++)
        {
            TItem item = items[i];
            try
            {
                TResult result = bodyFactory(item, i, partitionIndex);
                tasks[i].SetResult(result);
            }
            catch (Exception ex)
            {
                tasks[i].SetException(ex);
            }
        }
    }

    /// <summary>
    /// An explicit maxCores is returned unchanged, even if larger than count; otherwise the result
    /// is the smaller of count and ProcessorCount, e.g. 3 items on 8 processors gives 3, and 20
    /// items gives 8.
    /// </summary>
    public static int GetCoreCount(int count, int? maxCores = null)
    {
        int maxCores_ = System.Environment.ProcessorCount;
        if (maxCores.HasValue)
        {
            return maxCores.Value;
        }

        return count > maxCores_ ? maxCores_ : count;
    }

    #endregion
}
