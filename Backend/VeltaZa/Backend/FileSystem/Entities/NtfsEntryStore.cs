/*
 * Wraps a SlotStack of VolumeIndexNode, where Read forwards to Reserve and Commit forwards to
 * Release. Both throw once the store is disposed, and disposing releases the stack only once.
 */
using System;

namespace VeltaZa.Backend.FileSystem.Entities;

internal sealed class NtfsEntryStore : IDisposable
{
    private readonly SlotStack<VolumeIndexNode> _buffer = new SlotStack<VolumeIndexNode>();

    private bool _disposed;

	public VolumeIndexNode[] Read(int count, out int total)
	{
        if (_disposed)
        {
            throw new ObjectDisposedException(GetType().FullName);
        }
        return _buffer.Reserve(count, out total);
    }

    public void Commit(int count)
	{
        if (_disposed)
        {
            throw new ObjectDisposedException(GetType().FullName);
        }
        _buffer.Release(count);
    }

    public void Dispose()
    {
        Dispose(disposing: true);
    }

    /// <summary>
    /// Only the disposing path does anything, so a false argument leaves the stack alive and the
    /// store unmarked.
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (!disposing)
        {
            return;
        }
        if (_disposed)
        {
            return;
        }
        _buffer.Dispose();
        _disposed = true;
    }
}
