using System;
using System.Threading;

/// <summary>
/// A handle on a value shared by <see cref="ReferenceCountedValue{T}"/>; disposing it gives the reference back.
/// </summary>
internal sealed class ReferenceCountedHandle<T> : IDisposable where T : class
{
    private ReferenceCountedValue<T> _owner;

    public readonly T Value;

    public ReferenceCountedHandle(T value, ReferenceCountedValue<T> owner)
    {
        Value = value;
        _owner = owner;
    }

    public void Dispose()
    {
        Interlocked.Exchange(ref _owner, null)?.Release();
    }
}
