using System;
using System.Threading;
using System.Threading.Tasks;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// Runs the last work handed to it once the delay has passed without another.
/// </summary>
internal sealed class ReloadDebouncer
{
    private readonly TimeSpan _delay;
    private CancellationTokenSource _pending;

    public ReloadDebouncer(TimeSpan delay)
    {
        _delay = delay;
    }

    public void Schedule(Func<CancellationToken, Task> work)
    {
        var pending = new CancellationTokenSource();
        Interlocked.Exchange(ref _pending, pending)?.Cancel();
        _ = Task.Delay(_delay, pending.Token).ContinueWith(
            delay => delay.IsCanceled ? Task.CompletedTask : work(pending.Token), TaskScheduler.Default).Unwrap();
    }
}
