/*
 * Wraps an inner value holder, passing reads, writes and error state straight through, and on
 * disposal hands the inner holder to a release callback supplied by the creator. Afterwards the
 * inner reference is null, so every member except Dispose throws.
 */
namespace Priravio.Data.NHibernate;

internal class DisposableValueHolder<T> : IValueHolder<T>, IValueHolder, IDisposable
{
    private readonly Action<IValueHolder<T>> _release;

    private IValueHolder<T>? _inner;

    private bool _disposed;

    public DisposableValueHolder(IValueHolder<T> inner, Action<IValueHolder<T>> release)
    {
        _inner = inner;
        _release = release;
    }

    public void Dispose()
    {
        // Repeat calls return here, so the release callback runs at most once.
        if (_disposed)
        {
            return;
        }

        _release(_inner!);
        _inner = null;
        _disposed = true;
    }

    public T GetValue()
    {
        return _inner!.GetValue();
    }

    public void SetValue(T value)
    {
        _inner!.SetValue(value);
    }

    object IValueHolder.GetValue()
    {
        return GetValue()!;
    }

    void IValueHolder.SetValue(object value)
    {
        // A value that is not a T fails the cast and throws.
        SetValue((T)value);
    }

    public bool HasError => _inner!.HasError;

    public Exception Error => _inner!.Error;
}
