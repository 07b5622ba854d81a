using System;
using System.Threading.Tasks;
using VeltaZa.Core;

namespace VeltaZa.Backend.FileSystem.Services;

/// <summary>A background task of a task source (<c>gh_eval_be7</c>) with its result type.</summary>
internal class JobDefinition<TResult> : gh_eval_be7<TResult>
{
    public JobDefinition(TaskIdentifier info, Func<TaskContext, Task<TResult>> handler) : base(info, handler)
    {
    }
}
