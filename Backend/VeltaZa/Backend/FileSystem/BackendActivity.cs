using System;
using System.Threading;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// The back end's activity (<c>BackendActivity</c>): it idles when no work came in for <see cref="IdleAfter"/>.
/// </summary>
internal sealed class BackendActivity : IBackendActivity
{
    public static readonly TimeSpan IdleAfter = TimeSpan.FromMinutes(5);

    private long _lastActiveTicks = DateTime.UtcNow.Ticks;

    public DateTime LastActiveUtc => new DateTime(Interlocked.Read(ref _lastActiveTicks), DateTimeKind.Utc);

    public bool IsIdle() => DateTime.UtcNow - LastActiveUtc > IdleAfter;

    public void MarkActive() => Interlocked.Exchange(ref _lastActiveTicks, DateTime.UtcNow.Ticks);
}
