/*
 * Two data carriers built from primary constructors: one groups gh_eval_a3n items, a gh_eval_axl
 * and an awaitable TaskCompletionSource, and the other pairs a gh_eval_a34 with an exception.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;

internal class gh_eval_a3f(List<gh_eval_a3n> locations, gh_eval_axl locationReadIds, TaskCompletionSource deleted)
{
    public List<gh_eval_a3n> Locations { get; } = locations;
    public gh_eval_axl LocationReadIds { get; } = locationReadIds;
    /// <summary>
    /// Holders share this instance by reference, so completing it releases every awaiter.
    /// </summary>
    public TaskCompletionSource Deleted { get; } = deleted;
}

[DebuggerDisplay("Message = {Message}, Exception = {Exception}")]
internal class gh_eval_a3g(gh_eval_a34 message, Exception exception)
{
    public gh_eval_a34 Message = message;
    public Exception Exception = exception;
}
