using System;
using System.Threading.Tasks;

namespace VeltaZa.Backend.FileSystem.Services;

/// <summary>A background task of a task source (<c>gh_eval_be7</c>) with its result type.</summary>
internal class JobDefinition<TResult> : gh_eval_be7<TResult>
{
    public JobDefinition(gh_eval_bfo info, Func<gh_eval_bet, Task<TResult>> handler) : base(info, handler)
    {
    }
}
