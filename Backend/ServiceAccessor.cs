using System;
using Microsoft.Extensions.DependencyInjection;

/// <summary>
/// Gets a service from the container the first time it is needed.
/// </summary>
internal class ServiceAccessor<T> : IServiceAccessor<T>
{
    private readonly Lazy<T> _service;

    public ServiceAccessor(IServiceProvider serviceProvider)
    {
        _service = new Lazy<T>(() => serviceProvider.GetRequiredService<T>());
    }

    public T Get()
    {
        return _service.Value;
    }
}
