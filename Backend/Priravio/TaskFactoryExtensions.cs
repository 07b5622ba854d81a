/*
 * Starts delegates on the default task factory, changing the running thread's priority only for
 * the duration of the call, and reads task results according to the task's status. Each start
 * method puts the delegate and a priority into a holder whose Run method sets that priority, calls
 * the delegate and then restores the old priority. The high and low variants pass Highest or
 * Lowest. The result readers return finished values at once, wait on pending tasks, and throw
 * TaskException otherwise.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Priravio.Threading.Tasks;

namespace Priravio;

internal static class TaskFactoryExtensions
{
    public static Task StartNewHighPriority(this TaskFactory factory, Action action)
    {
        return StartNewWithPriority(Task.Factory, action, ThreadPriority.Highest);
    }

    public static Task<TResult> StartNewHighPriority<TResult>(this TaskFactory factory, Func<TResult> function)
    {
        return StartNewWithPriority(Task.Factory, function, ThreadPriority.Highest);
    }

    public static Task StartNewLowPriority(this TaskFactory factory, Action action)
    {
        return StartNewWithPriority(Task.Factory, action, ThreadPriority.Lowest);
    }

    public static Task<TResult> StartNewLowPriority<TResult>(this TaskFactory factory, Func<TResult> function)
    {
        return StartNewWithPriority(Task.Factory, function, ThreadPriority.Lowest);
    }

    public static Task StartNewWithPriority(this TaskFactory factory, Action action, ThreadPriority priority)
    {
        var work = new PriorityAction();
        work.Priority = priority;
        work.Action = action;
        // The holder is passed through its Run method, so the priority and the delegate are fixed
        // before the task starts.
        return Task.Factory.StartNew(work.Run);
    }

    public static Task<TResult> StartNewWithPriority<TResult>(this TaskFactory factory, Func<TResult> function, ThreadPriority priority)
    {
        var work = new PriorityFunc<TResult>();
        work.Priority = priority;
        work.Function = function;
        return Task.Factory.StartNew(work.Run);
    }

    /// <summary>
    /// Returns Result directly when the task has finished; for any not-yet-finished status it
    /// blocks with no timeout before reading Result.
    /// </summary>
    public static T GetResult<T>(this Task<T> task)
    {
        switch (task.Status)
        {
            case TaskStatus.RanToCompletion:
                return task.Result;

            case TaskStatus.Created:
            case TaskStatus.WaitingForActivation:
            case TaskStatus.WaitingToRun:
            case TaskStatus.Running:
            case TaskStatus.WaitingForChildrenToComplete:
                task.Wait();
                return task.Result;

            default:
                // Reached only for Faulted and Canceled, the two statuses the cases above leave
                // out.
                throw new global::Priravio.Threading.Tasks.TaskException(task);
        }
    }

    /// <summary>
    /// Works like GetResult but stops waiting after millisecondsTimeout; result stays default(T)
    /// whenever false is returned.
    /// </summary>
    public static bool TryGetResult<T>(this Task<T> task, int millisecondsTimeout, out T result)
    {
        result = default(T);
        TaskStatus status = task.Status;
        switch (status)
        {
            case TaskStatus.RanToCompletion:
                result = task.Result;
                return true;

            case TaskStatus.Created:
            case TaskStatus.WaitingForActivation:
            case TaskStatus.WaitingToRun:
            case TaskStatus.Running:
            case TaskStatus.WaitingForChildrenToComplete:
                // On a timeout it returns false while the task keeps running; for example, a 100
                // ms timeout on a 5 s task yields false.
                if (!task.Wait(millisecondsTimeout))
                {
                    return false;
                }
                result = task.Result;
                return true;

            default:
                throw new global::Priravio.Threading.Tasks.TaskException(task);
        }
    }

    private sealed class PriorityAction
    {
        public ThreadPriority Priority;
        public Action Action;

        /// <summary>
        /// Restoring the priority in finally matters because pool threads are reused; without it,
        /// later unrelated work would inherit Highest or Lowest, even after the action throws.
        /// </summary>
        internal void Run()
        {
            ThreadPriority previous = Thread.CurrentThread.Priority;
            Thread.CurrentThread.Priority = Priority;
            try
            {
                Action();
            }
            finally
            {
                Thread.CurrentThread.Priority = previous;
            }
        }
    }

    private sealed class PriorityFunc<TResult>
    {
        public ThreadPriority Priority;
        public Func<TResult> Function;

        /// <summary>
        /// Same save, set and restore as PriorityAction.Run, with the function's return value
        /// passed through as the task result.
        /// </summary>
        internal TResult Run()
        {
            ThreadPriority previous = Thread.CurrentThread.Priority;
            Thread.CurrentThread.Priority = Priority;
            try
            {
                return Function();
            }
            finally
            {
                Thread.CurrentThread.Priority = previous;
            }
        }
    }
}
