using System;
using System.Threading;

namespace VeltaZa.Backend.FileSystem.Impl;

/// <summary>Who a piece of work runs for: its cancellation and its deadline.</summary>
internal class TaskOwner
{
    private readonly CancellationToken _token;
    private readonly DateTime? _deadline;

    public TaskOwner(CancellationToken token, DateTime? deadline = null)
    {
        _token = token;
        _deadline = deadline;
    }

    public static CancellationToken GetCancellationToken(TaskOwner owner) => owner?._token ?? CancellationToken.None;

    public DateTime? GetDeadline() => _deadline;

    public bool IsCancellationRequested() => _token.IsCancellationRequested;

    public OperationCanceledException CreateCanceledException() => new(_token);
}
