using Priravio.ServiceConvention;
using Priravio.ServiceConvention.Infrastructure;

namespace VeltaZa;

/// <summary>
/// <see cref="ISystemRegistry"/> over the service convention's registry (030).
/// </summary>
internal class SystemRegistry : ISystemRegistry
{
    private readonly IServiceConventionRegistry _registry;

    public SystemRegistry(IServiceConventionRegistry registry)
    {
        _registry = registry;
    }

    public ServiceConventionDescriptor<TService> Endpoint<TService>(string name) where TService : class
        => _registry.Describe<TService>(name);

    public void Register<TService>(ServiceConventionDescriptor<TService> endpoint) where TService : class
        => _registry.Register(endpoint);
}
