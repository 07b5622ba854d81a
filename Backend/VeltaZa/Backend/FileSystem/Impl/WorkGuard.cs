using System.Threading;

namespace VeltaZa.Backend.FileSystem.Impl;

/// <summary>Tells a loop to stop when its token is cancelled or its deadline passed, looking at the clock every n-th call.</summary>
internal class WorkGuard
{
    private readonly CancellationToken _token;
    private readonly Deadline _deadline;
    private readonly int _checkEvery;
    private int _calls;

    public WorkGuard(CancellationToken token, Deadline deadline, int checkEvery)
    {
        _token = token;
        _deadline = deadline;
        _checkEvery = checkEvery < 1 ? 1 : checkEvery;
    }

    public bool ShouldAbort()
    {
        if (_token.IsCancellationRequested)
        {
            return true;
        }

        return Interlocked.Increment(ref _calls) % _checkEvery == 0 && _deadline.IsPassed;
    }
}
