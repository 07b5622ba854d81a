using System;
using System.Collections.Generic;
using Microsoft.Extensions.DependencyInjection;

namespace VeltaZa;

/// <summary>
/// <see cref="IIocResolver"/> over a service provider (a scope's).
/// </summary>
internal class ServiceProviderIocResolver : IIocResolver
{
    private readonly IServiceProvider _serviceProvider;

    public ServiceProviderIocResolver(IServiceProvider serviceProvider)
    {
        _serviceProvider = serviceProvider;
    }

    public IEnumerable<T> ResolveAll<T>() => _serviceProvider.GetServices<T>();

    public NHibernate.ISession OpenSession() => _serviceProvider.GetRequiredService<NHibernate.ISession>();
}
