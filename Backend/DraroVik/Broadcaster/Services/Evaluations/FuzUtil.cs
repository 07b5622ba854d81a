/*
 * Spreads work over a list's items across concurrent tasks, with the number of workers taken from
 * an explicit count or, by default, the item and processor counts. EvaluateChunks and the Evaluate
 * overloads split the items into contiguous slots, where the last slot also takes the remainder,
 * or give each item its own slot when there are at least as many workers as items. EvaluateChunks
 * passes each slot's items to one processor call and streams the results back in slot order. The
 * Evaluate overloads run one job per item and return tasks indexed like the source, completed
 * through per-item TaskCompletionSources that RunJobs or RunAsyncJobs fill.
 */
using System.Collections.Concurrent;

namespace DraroVik.Broadcaster.Services.Evaluations;

internal class FuzUtil
{
    /// <summary>
    /// Creates an OrderablePartitioner to handle custom list partitioning
    /// </summary>
    public static IList<IEnumerator<TItem>> GetPartitions<TItem>(IList<TItem> source, int? processCount = default)
    {
        var count = source.Count();

        var processors = Machine.Current().ProcessorCount();

        // Without an explicit count this is the smaller of the item and processor counts, e.g. 3
        // items on 8 processors gives 3 partitions.
        var partitionCount = processCount ?? (count > processors ? processors : count);

        // Only an empty source with no explicit count reaches zero, so the partitioner is not
        // asked for zero partitions in that case.
        if (partitionCount == 0 && processCount is null)
            return new List<IEnumerator<TItem>>();

        return Partitioner.Create(source).GetPartitions(partitionCount);
    }

    /// <summary>
    /// evaluate m Tasks (PLINQ style)
    /// </summary>
    public static async IAsyncEnumerable<TResult> EvaluateChunks<TItem, TResult>(IList<TItem> source, Func<EvalChunk<TItem>, Task<IAsyncEnumerable<TResult>>> processor, int? processCount = default)
    {
        var count = source.Count();

        if (count == 0)
            yield break;

        var degree = GetDegreeOfParallelism(count, processCount);

        if (degree == 1)
        {
            // With one worker the whole source is slot 0 at offset 0, processed on the caller's
            // flow without Task.Run.
            var results = await processor(new EvalChunk<TItem>(source, 0, 0));

            await foreach (var result in results)
                yield return result;
        }
        else if (degree < count)
        {
            // Example: 10 items at degree 4 gives chunkSize 2 and remainder 2, so the slots cover
            // 0-1, 2-3, 4-5 and, with the remainder added to the last, 6-9.
            var chunkSize = count / degree;
            var remainder = count % degree;
            var tasks = new Task<IAsyncEnumerable<TResult>>[degree];

            for (var slot = 0; slot < degree; slot++)
            {
                // Copied because a for variable is shared by all iterations, so the lambda would
                // otherwise see its final value.
                var slotId = slot;
                var start = slot * chunkSize;
                var end = start + chunkSize - 1;

                if (slot == degree - 1)
                    end += remainder;

                var length = end - start + 1;

                // The chunks start together on the thread pool; the third EvalChunk argument is
                // the chunk's offset into source.
                tasks[slotId] = Task.Run(async () => await processor(new EvalChunk<TItem>(new ListSlice<TItem>(source, start, length), slotId, start)));
            }

            // Results are drained in slot order, so output follows the chunk order even if later
            // chunks finish first, and a faulted chunk throws here and ends the enumeration.
            foreach (var task in tasks)
            {
                await foreach (var result in await task)
                    yield return result;
            }
        }
        else
        {
            var tasks = new Task<IAsyncEnumerable<TResult>>[count];

            for (var index = 0; index < count; index++)
            {
                var position = index;

                // Reached when degree is at least count, e.g. an explicit processCount above the
                // item count, so each item is a one-element chunk whose slot and offset are its
                // index.
                tasks[position] = Task.Run(async () => await processor(new EvalChunk<TItem>(new[] { source[position] }, position, position)));
            }

            foreach (var task in tasks)
            {
                await foreach (var result in await task)
                    yield return result;
            }
        }
    }

    // overload that evaluates m funcs for n inputs, under a limit of c concurrent Tasks
    public static IList<Task<TResult>> Evaluate<TItem, TResult>(IList<TItem> source, Func<EvalJob<TItem>, Task<TResult>> processor, int? processCount = default)
    {
        var count = source.Count();

        if (count == 0)
            return new List<Task<TResult>>();

        var degree = GetDegreeOfParallelism(count, processCount);
        // One completion source per item gives callers a task for each index before any job has
        // run.
        var completionSources = CreateCompletionSources<TResult>(count);

        if (degree == 1)
        {
            // RunAsyncJobs is called directly here, so the first processor call starts on the
            // calling thread before Evaluate returns.
            RunAsyncJobs(completionSources, processor, source, 0, 0, count - 1);
        }
        else if (degree < count)
        {
            var chunkSize = count / degree;
            var remainder = count % degree;

            for (var slot = 0; slot < degree; slot++)
            {
                var slotId = slot;
                var from = slot * chunkSize;
                var to = from + chunkSize - 1;

                if (slot == degree - 1)
                    to += remainder;

                // The Task.Run tasks are not kept, so outcomes reach callers only through the
                // completion sources.
                Task.Run(() => RunAsyncJobs(completionSources, processor, source, slotId, from, to));
            }
        }
        else
        {
            for (var index = 0; index < count; index++)
            {
                var position = index;

                Task.Run(() => RunAsyncJobs(completionSources, processor, source, position, position, position));
            }
        }

        // Element i is the task of source[i]'s completion source, whichever slot ran it.
        return new MappedList<TaskCompletionSource<TResult>, Task<TResult>>(completionSources, completionSource => completionSource.Task, 0, count);
    }

    private static TaskCompletionSource<TResult>[] CreateCompletionSources<TResult>(int count)
    {
        var completionSources = new TaskCompletionSource<TResult>[count];
        for (var index = 0; index < count; index++)
            completionSources[index] = new TaskCompletionSource<TResult>();

        return completionSources;
    }

    public static IList<Task> Evaluate<TItem>(IList<TItem> source, Action<EvalJob<TItem>> processor, int? processCount = default)
    {
        if (source.Count is 0)
            return Array.Empty<Task>();

        // The action is wrapped as a function returning 1, which binds to the synchronous overload
        // because an int is not a Task.
        var tasks = Evaluate<TItem, int>(source, job =>
        {
            processor(job);
            return 1;
        }, processCount);

        return new MappedList<Task<int>, Task>(tasks, task => task, 0, tasks.Count);
    }

    // overload that evaluates m funcs for n inputs, under a limit of c concurrent Tasks
    public static IList<Task<TResult>> Evaluate<TItem, TResult>(IList<TItem> source, Func<EvalJob<TItem>, TResult> processor, int? processCount = default)
    {
        var count = source.Count;

        if (count == 0)
            return Array.Empty<Task<TResult>>();

        var degree = GetDegreeOfParallelism(count, processCount);
        var completionSources = CreateCompletionSources<TResult>(count);

        // There is no inline single-worker case: at degree 1 one Task.Run covers several items,
        // and a single item takes the per-item branch.
        if (degree < count)
        {
            var chunkSize = count / degree;
            var remainder = count % degree;

            for (var slot = 0; slot < degree; slot++)
            {
                var slotId = slot;
                var from = slot * chunkSize;
                var to = from + chunkSize - 1;

                if (slot == degree - 1)
                    to += remainder;

                Task.Run(() => RunJobs(completionSources, processor, source, slotId, from, to));
            }
        }
        else
        {
            for (var index = 0; index < count; index++)
            {
                var position = index;

                Task.Run(() => RunJobs(completionSources, processor, source, position, position, position));
            }
        }

        return new MappedList<TaskCompletionSource<TResult>, Task<TResult>>(completionSources, completionSource => completionSource.Task, 0, count);
    }

    private static void RunAsyncJobs<TItem, TResult>(TaskCompletionSource<TResult>[] completionSources, Func<EvalJob<TItem>, Task<TResult>> processor, IList<TItem> source, int slotId, int from, int to)
    {
        CheckRange(source, from, to);

        // The first job of a slot starts through StartJob, and each later job is passed to
        // TaskChain.ContinueWithTask with the previous job's task.
        Task<TResult> previous = null;

        for (var index = from; index <= to; index++)
        {
            var position = index;
            var item = source[position];
            var completionSource = completionSources[position];
            var job = new EvalJob<TItem>(item, slotId, position);

            var current = previous == null
                ? StartJob(processor, job)
                : TaskChain.ContinueWithTask<TResult, TResult>(previous, () => processor(job), TaskContinuationOptions.None);

            // Links this position's completion source to the job's task, so each index reports its
            // own result or fault.
            TaskChain.SetFromTask(completionSource, current);

            previous = current;
        }
    }

    private static Task<TResult> StartJob<TItem, TResult>(Func<EvalJob<TItem>, Task<TResult>> processor, EvalJob<TItem> job)
    {
        // A synchronous throw from processor becomes a faulted task, so the first job of a slot
        // fails through its completion source instead of escaping RunAsyncJobs.
        try
        {
            return processor(job);
        }
        catch (Exception exception)
        {
            return Task.FromException<TResult>(exception);
        }
    }

    private static void CheckRange<TItem>(IList<TItem> source, int from, int to)
    {
    }

    private static void RunJobs<TItem, TResult>(TaskCompletionSource<TResult>[] completionSources, Func<EvalJob<TItem>, TResult> processor, IList<TItem> source, int slotId, int from, int to)
    {
        CheckRange(source, from, to);

        for (var index = from; index <= to; index++)
        {
            var position = index;
            var item = source[position];

            // Each item is caught on its own, so a failing item faults only its task and the slot
            // moves on to the next item.
            try
            {
                var result = processor(new EvalJob<TItem>(item, slotId, position));
                completionSources[position].SetResult(result);
            }
            catch (Exception exception)
            {
                completionSources[position].SetException(exception);
            }
        }
    }

    public static int GetDegreeOfParallelism(int count, int? processCount = default)
    {
        var processors = Machine.Current().ProcessorCount();

        // An explicit count is returned as given, even above the item or processor count.
        if (processCount is { } value)
            return value;

        // Example: 3 items on 8 processors gives 3, while 10 items on 4 processors falls through
        // and gives 4.
        if (count <= processors)
            return count;

        return count > 1 ? processors : count;
    }
}
