using System;
using System.Runtime.CompilerServices;
using System.Threading;

namespace VeltaZa.Backend.FileSystem.Entities;

internal class NtfsVolumeHandle : IDisposable
{
    public readonly gh_eval_azb Volume;

    internal gh_eval_bl<gh_eval_azb> Pool;
    public readonly NtfsDatabaseState State;
    protected bool Disposed;

    public gh_eval_bk<gh_eval_azb> Acquire()
    {
        return Pool.eval_e();
    }

    public bool IsDisposed()
    {
        return Disposed;
    }

    public string GetName()
    {
        return Volume?.eval_b();
    }

    public NtfsVolumeHandle(gh_eval_azb volume, gh_eval_bl<gh_eval_azb> pool, NtfsDatabaseState state)
    {
        Volume = volume;
        Pool = pool;
        State = state;
        Pool = new gh_eval_bl<gh_eval_azb>(volume);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    protected void ThrowIfDisposed()
    {
        if (Disposed)
        {
            throw new ObjectDisposedException(GetType().FullName);
        }
    }

    public void Dispose()
    {
        Dispose(disposing: true);
    }

    protected virtual void Dispose(bool disposing)
    {
        Pool?.Dispose();
        Pool = null;
        if (Disposed)
        {
            return;
        }
        if (Volatile.Read(ref Disposed))
        {
            return;
        }
        if (disposing)
        {
            Volume?.Dispose();
        }
        Volatile.Write(ref Disposed, true);
    }
}
