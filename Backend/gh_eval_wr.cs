using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// Task helpers: waiting for a task with a time limit, and awaiting without the caller's context.
/// </summary>
internal static class gh_eval_wr
{
    /// <summary>
    /// Waits for <paramref name="task"/> at most <paramref name="timeout"/>; true when the time ran out first. The task itself
    /// is not observed: its outcome stays on it.
    /// </summary>
    public static async Task<bool> HasTimedOutAsync(Task task, TimeSpan timeout)
    {
        if (task == null)
        {
            throw new ArgumentNullException(nameof(task));
        }

        if (task.IsCompleted)
        {
            return false;
        }

        var finished = await Task.WhenAny(task, Task.Delay(timeout)).ConfigureAwait(false);
        return finished != task;
    }

    /// <summary>
    /// Awaits <paramref name="task"/> without coming back to the caller's synchronization context.
    /// </summary>
    public static ConfiguredTaskAwaitable<T> WithoutContext<T>(Task<T> task)
    {
        return task.ConfigureAwait(false);
    }

    /// <summary>
    /// Completes <paramref name="source"/> as <paramref name="task"/> completes: with its result, exception or cancellation.
    /// </summary>
    public static void a<T>(TaskCompletionSource<T> source, Task<T> task)
    {
        task.ContinueWith(t =>
        {
            if (t.IsCanceled)
            {
                source.TrySetCanceled();
            }
            else if (t.IsFaulted)
            {
                source.TrySetException(t.Exception!.InnerExceptions);
            }
            else
            {
                source.TrySetResult(t.Result);
            }
        }, TaskContinuationOptions.ExecuteSynchronously);
    }

    /// <summary>
    /// Completes <paramref name="source"/> with <paramref name="result"/>, unless it is already completed.
    /// </summary>
    public static bool TrySetResult<T>(TaskCompletionSource<T> source, T result)
    {
        return source.TrySetResult(result);
    }

    /// <summary>
    /// Fails <paramref name="source"/> with <paramref name="exception"/> (cancels it for a cancellation), unless it is already completed.
    /// </summary>
    public static bool TrySetException<T>(TaskCompletionSource<T> source, Exception exception)
    {
        if (exception is OperationCanceledException canceled)
        {
            return source.TrySetCanceled(canceled.CancellationToken);
        }
        return source.TrySetException(exception);
    }

    /// <summary>
    /// A token source cancelled when either token is cancelled.
    /// </summary>
    public static CancellationTokenSource CreateLinkedTokenSource(CancellationToken first, CancellationToken second)
    {
        return CancellationTokenSource.CreateLinkedTokenSource(first, second);
    }

    /// <summary>Runs <paramref name="next"/> after <paramref name="task"/> ends and hands on the task it starts.</summary>
    public static Task ContinueWithTask<T>(Task task, Func<T> next, TaskContinuationOptions options) where T : Task
    {
        return task.ContinueWith(_ => (Task)next(), options).Unwrap();
    }
}
