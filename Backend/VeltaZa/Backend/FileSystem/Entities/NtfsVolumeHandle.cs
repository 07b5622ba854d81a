/*
 * Owns a VolumeIndexFiles, the reference counter that hands out shared handles to it, and the
 * NtfsDatabaseState that describes it. Acquire takes a handle from that counter, and Dispose tears
 * down the counter first and then the volume.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;

namespace VeltaZa.Backend.FileSystem.Entities;

internal class NtfsVolumeHandle : IDisposable
{
    public readonly VolumeIndexFiles Volume;

    internal ReferenceCountedValue<VolumeIndexFiles> Pool;
    public readonly NtfsDatabaseState State;
    protected bool Disposed;

    public ReferenceCountedHandle<VolumeIndexFiles> Acquire()
    {
        return Pool.Acquire();
    }

    public bool IsDisposed()
    {
        return Disposed;
    }

    /// <summary>
    /// Returns null when no volume is attached.
    /// </summary>
    public string GetName()
    {
        return Volume?.GetDirectory();
    }

    public NtfsVolumeHandle(VolumeIndexFiles volume, ReferenceCountedValue<VolumeIndexFiles> pool, NtfsDatabaseState state)
    {
        Volume = volume;
        Pool = pool;
        State = state;
        Pool = new ReferenceCountedValue<VolumeIndexFiles>(volume);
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
        // The counter is disposed and cleared on every call, even with disposing false, so later
        // calls skip it and Acquire then meets a null Pool.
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
        // Volume is disposed only on the disposing path, but Disposed is set either way.
        if (disposing)
        {
            Volume?.Dispose();
        }
        Volatile.Write(ref Disposed, true);
    }
}
