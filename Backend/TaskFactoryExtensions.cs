/*
 * Runs delegates through Task.Factory while temporarily changing the worker thread's priority, and
 * reads task results. The priority methods wrap the delegate in a small runner object whose Run
 * sets the priority, calls the delegate and restores the old priority. GetResult and TryGetResult
 * wait on unfinished tasks and throw TaskException for a task that is faulted or canceled.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

internal static class TaskFactoryExtensions
{
    public static Task StartNewHighPriority(
        this TaskFactory factory,
        System.Action action)
    {
        // The high and low variants only choose Highest or Lowest and forward to
        // StartNewWithPriority.
        return TaskFactoryExtensions.StartNewWithPriority(Task.Factory, action, ThreadPriority.Highest);
    }

    public static Task<TResult> StartNewHighPriority<TResult>(
      this TaskFactory factory,
      Func<TResult> function)
    {
      return TaskFactoryExtensions.StartNewWithPriority<TResult>(Task.Factory, function, ThreadPriority.Highest);
    }

    public static Task StartNewLowPriority(
      this TaskFactory factory,
      System.Action action)
    {
      return TaskFactoryExtensions.StartNewWithPriority(Task.Factory, action, ThreadPriority.Lowest);
    }

    public static Task<TResult> StartNewLowPriority<TResult>(
      this TaskFactory factory,
      Func<TResult> function)
    {
      return TaskFactoryExtensions.StartNewWithPriority<TResult>(Task.Factory, function, ThreadPriority.Lowest);
    }

    public static Task StartNewWithPriority(
        this TaskFactory factory,
        System.Action action,
        ThreadPriority priority)
    {
        // The runner carries the priority and delegate into the task, because StartNew receives
        // only a parameterless delegate.
        TaskFactoryExtensions.PriorityActionRunner runner = new TaskFactoryExtensions.PriorityActionRunner();
        runner.Priority = priority;
        runner.Action = action;
        return Task.Factory.StartNew(new System.Action(runner.Run));
    }

    public static Task<TResult> StartNewWithPriority<TResult>(
      this TaskFactory factory,
      Func<TResult> function,
      ThreadPriority priority)
    {
      TaskFactoryExtensions.PriorityFuncRunner<TResult> runner = new TaskFactoryExtensions.PriorityFuncRunner<TResult>();
      runner.Priority = priority;
      runner.Function = function;
      return Task.Factory.StartNew<TResult>(new Func<TResult>(runner.Run));
    }

    public static TResult GetResult<TResult>(this Task<TResult> task)
    {
      // Any unfinished state falls through to a blocking Wait, so a task created but never started
      // would wait until something else starts it.
      switch (task.Status)
      {
        case TaskStatus.Created:
        case TaskStatus.WaitingForActivation:
        case TaskStatus.WaitingToRun:
        case TaskStatus.Running:
        case TaskStatus.WaitingForChildrenToComplete:
          // If the task faults or is canceled during this wait, Wait throws its own
          // AggregateException rather than TaskException.
          task.Wait();
          return task.Result;
        case TaskStatus.RanToCompletion:
          return task.Result;
        default:
          // Reached only for Faulted or Canceled.
          throw new Priravio.Threading.Tasks.TaskException(task);
      }
    }

    public static bool TryGetResult<TResult>(this Task<TResult> task, int millisecondsTimeout, out TResult result)
    {
      // Assigned first so every path that returns false, or throws, leaves result at its default.
      result = default (TResult);
      switch (task.Status)
      {
        case TaskStatus.Created:
        case TaskStatus.WaitingForActivation:
        case TaskStatus.WaitingToRun:
        case TaskStatus.Running:
        case TaskStatus.WaitingForChildrenToComplete:
          // A timeout of 0 checks once without blocking; Timeout.Infinite (-1) waits indefinitely.
          if (!task.Wait(millisecondsTimeout))
          {
            return false;
          }
          result = task.Result;
          return true;
        case TaskStatus.RanToCompletion:
          result = task.Result;
          return true;
        default:
          throw new Priravio.Threading.Tasks.TaskException(task);
      }
    }

    private sealed class PriorityActionRunner
    {
        public ThreadPriority Priority;
        public System.Action Action;

        public void Run()
        {
            // Pool threads are reused by later tasks, so the previous priority is restored in
            // finally even when the delegate throws.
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

    private sealed class PriorityFuncRunner<TResult>
    {
        public ThreadPriority Priority;
        public Func<TResult> Function;

        public TResult Run()
        {
            // Same save-and-restore as PriorityActionRunner, but it also returns the function's
            // value.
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
