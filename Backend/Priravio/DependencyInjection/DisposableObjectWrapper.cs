using System;

namespace Priravio.DependencyInjection;

/// <summary>A resolved service handed out for one use; disposing it disposes the service when it is disposable.</summary>
public sealed class DisposableObjectWrapper<T>(T obj) : IDisposable
{
    public T Object { get; } = obj;

    public void Dispose()
    {
        (Object as IDisposable)?.Dispose();
    }
}
