using Castle.MicroKernel.Registration;
using Castle.Windsor;
using Microsoft.Extensions.DependencyInjection;

namespace Priravio.DependencyInjection.Castle;

/// <summary>
/// The program's Windsor container (the instance the host puts in the service collection) and the lifestyle of a
/// component that lives as long as the host.
/// </summary>
internal static class CastleWindsorExtensions
{
    public static IWindsorContainer GetWindsorContainer(IServiceCollection services) => ServiceLookupHelper.GetSingletonInstanceOrNull<IWindsorContainer>(services);

    public static T GetObjectContainer<T>(this IServiceCollection services) => ServiceLookupHelper.GetSingletonInstanceOrNull<T>(services);

    public static ComponentRegistration<T> LifestyleHostScoped<T>(ComponentRegistration<T> registration) where T : class =>
        registration.LifestyleSingleton();
}
