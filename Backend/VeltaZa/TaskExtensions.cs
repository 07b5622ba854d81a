/*
 * Static helpers that wait on groups of tasks and read their outcomes. Each WhenAllResults
 * overload awaits Task.WhenAll, then returns a lazy iterator over the same list, so results come
 * out in list order, or flattened into one sequence. ToTaskCompletionSource copies one task's
 * final state onto a new object-typed source. The Capture methods attach continuations that hand
 * back each task's AggregateException instead of throwing it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace VeltaZa;

/// <summary>
/// 任务帮助类
/// </summary>
internal static class TaskExtensions
{
    /// <summary>
    /// 等待全部任务完成，按原顺序返回结果
    /// </summary>
    /// <param name="tasks"></param>
    /// <returns></returns>
    public static async Task<IEnumerable<T>> WhenAllResults<T>(IList<Task<T>> tasks)
    {
        if (tasks == null)
        {
            throw new ArgumentNullException("tasks");
        }
        await Task.WhenAll(tasks);
        // Reading Result here does not block or throw, because the await above throws if any task
        // faulted or was cancelled. The iterator is deferred, so the list is read when the caller
        // enumerates, not now.
        return EnumerateResults(tasks);
    }

    private static IEnumerable<T> EnumerateResults<T>(IEnumerable<Task<T>> tasks)
    {
        foreach (var task in tasks)
        {
            yield return task.Result;
        }
    }

    /// <summary>
    /// 等待全部任务完成，将各任务返回的集合合并为一个序列
    /// </summary>
    /// <param name="tasks"></param>
    /// <returns></returns>
    public static async Task<IEnumerable<T>> WhenAllResults<T, TCollection>(IList<Task<TCollection>> tasks) where TCollection : IEnumerable<T>
    {
        if (tasks == null)
        {
            throw new ArgumentNullException("tasks");
        }
        await Task.WhenAll(tasks);
        return EnumerateFlattened<T, TCollection>(tasks);
    }

    private static IEnumerable<T> EnumerateFlattened<T, TCollection>(IEnumerable<Task<TCollection>> tasks) where TCollection : IEnumerable<T>
    {
        foreach (var task in tasks)
        {
            var items = task.Result;
            // A null collection is skipped rather than failing, so results [a, b], null, [c] yield
            // a, b, c.
            if (items == null)
            {
                continue;
            }
            foreach (var item in items)
            {
                yield return item;
            }
        }
    }

    /// <summary>
    /// 将任务结果转交给 TaskCompletionSource
    /// </summary>
    /// <param name="task"></param>
    /// <returns></returns>
    public static TaskCompletionSource<object> ToTaskCompletionSource<T>(Task<T> task)
    {
        var source = new TaskCompletionSource<object>();
        // With no continuation options, this runs whatever way the task ends.
        task.ContinueWith(t =>
        {
            // Exception is non-null only for a faulted task, so this test comes before the status
            // checks.
            if (t.Exception != null)
            {
                source.TrySetException(t.Exception);
            }
            else if (t.Status == TaskStatus.Canceled)
            {
                source.TrySetCanceled();
            }
            else if (t.Status == TaskStatus.RanToCompletion)
            {
                source.TrySetResult(task.Result!);
            }
            else
            {
                source.TrySetCanceled();
            }
        });
        return source;
    }

    /// <summary>
    /// 等待任务完成并返回其异常（无异常时为 null）
    /// </summary>
    /// <param name="task"></param>
    /// <returns></returns>
    public static Task<AggregateException?> CaptureException(this Task task)
    {
        // A cancelled or successful task both give null here, so null does not mean the task ran
        // to completion.
        return task.ContinueWith(t => t.Exception);
    }

    /// <summary>
    /// 为每个任务生成返回其异常的后续任务
    /// </summary>
    /// <param name="tasks"></param>
    /// <returns></returns>
    public static IEnumerable<Task<AggregateException?>> CaptureExceptions(this IEnumerable<Task> tasks)
    {
        // Select is lazy, so the continuations are created only when the sequence is enumerated,
        // and again on each enumeration.
        return tasks.Select(task => task.ContinueWith(t => t.Exception));
    }

    /// <summary>
    /// 等待全部任务完成并返回各自的异常
    /// </summary>
    /// <param name="tasks"></param>
    /// <returns></returns>
    public static Task<AggregateException?[]> WhenAllCaptureExceptions(this IEnumerable<Task> tasks)
    {
        // The array keeps input order, and the combined task does not fault even when input tasks
        // did.
        return Task.WhenAll(CaptureExceptions(tasks));
    }
}
