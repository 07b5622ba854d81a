using System;
using System.Threading.Tasks;

namespace VeltaZa.Backend.Tasks;

/// <summary>A background task with a result (the task DelegateTaskOperation), made from its id, its name and what it runs.</summary>
internal class TaskOperation<TResult> : DelegateTaskOperation<TResult>
{
    public TaskOperation(string taskId, LogTextInfo taskName, Func<TaskContext, Task<TResult>> handler) : base(taskId, taskName, handler)
    {
    }
}
