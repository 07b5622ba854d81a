using System;
using System.Threading;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// Whether the watchers' changes are left aside for now (<c>gh_eval_a1e</c>): while a part of the program suspends them
/// (<see cref="Suspend"/>, e.g. while it changes the sources' folders itself), <see cref="gh_eval_a4l"/> drops the events.
/// </summary>
internal sealed class ChangeWatchSuspension
{
    private int _count;

    /// <summary>Whether the changes are suspended.</summary>
    public bool eval_a() => Volatile.Read(ref _count) > 0;

    /// <summary>Suspends the changes until the returned scope is disposed.</summary>
    public IDisposable Suspend()
    {
        Interlocked.Increment(ref _count);
        return new Scope(this);
    }

    private sealed class Scope : IDisposable
    {
        private ChangeWatchSuspension? _owner;

        public Scope(ChangeWatchSuspension owner) => _owner = owner;

        public void Dispose()
        {
            var owner = Interlocked.Exchange(ref _owner, null);
            if (owner != null)
            {
                Interlocked.Decrement(ref owner._count);
            }
        }
    }
}
