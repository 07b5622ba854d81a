using System;
using System.Runtime.CompilerServices;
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
    public static async Task<bool> eval_a(Task task, TimeSpan timeout)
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
    public static ConfiguredTaskAwaitable<T> eval_c<T>(Task<T> task)
    {
        return task.ConfigureAwait(false);
    }
}
