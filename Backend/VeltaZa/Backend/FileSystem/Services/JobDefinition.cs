using System;
using System.Threading.Tasks;
using VeltaZa.Core;

namespace VeltaZa.Backend.FileSystem.Services;

/// <summary>A background task of a task source (<c>DelegateTaskOperation</c>) with its result type.</summary>
internal class JobDefinition<TResult> : DelegateTaskOperation<TResult>
{
    public JobDefinition(TaskIdentifier info, Func<TaskContext, Task<TResult>> handler) : base(info, handler)
    {
    }
}
