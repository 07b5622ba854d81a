using System;
using System.Threading;

/// <summary>
/// Shares a value among readers: each <see cref="Acquire"/> hands out a handle and counts it until the handle is disposed.
/// </summary>
internal sealed class ReferenceCountedValue<T> : IDisposable where T : class
{
    private readonly T _value;
    private int _references;
    private bool _disposed;

    public ReferenceCountedValue(T value)
    {
        _value = value;
    }

    /// <summary>The shared value.</summary>
    public T Value => _value;

    public ReferenceCountedHandle<T> Acquire()
    {
        ObjectDisposedException.ThrowIf(_disposed, this);
        Interlocked.Increment(ref _references);
        return new ReferenceCountedHandle<T>(_value, this);
    }

    /// <summary>The number of handles not yet disposed.</summary>
    public int GetReferenceCount() => Volatile.Read(ref _references);

    internal void Release()
    {
        Interlocked.Decrement(ref _references);
    }

    public void Dispose()
    {
        _disposed = true;
    }
}
