using Castle.MicroKernel.Registration;

namespace Priravio.DependencyInjection.Castle;

/// <summary>
/// A component registered for a service with its implementation (StartupModule's start initializer).
/// </summary>
internal static class ComponentFactory
{
    public static ComponentRegistration<TService> For<TService, TImplementation>()
        where TService : class
        where TImplementation : TService
        => Component.For<TService>().ImplementedBy<TImplementation>();
}
