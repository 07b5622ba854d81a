using Castle.MicroKernel.Registration;

/// <summary>
/// Defaults for Windsor registrations of the framework.
/// </summary>
internal static class WindsorRegistrationDefaults
{
    /// <summary>
    /// Gives the registration the lifestyle of the Microsoft DI scope: one instance per scope (request, job), released
    /// with the scope.
    /// </summary>
    public static ComponentRegistration<T> LifestyleScoped<T>(ComponentRegistration<T> registration) where T : class
    {
        return registration.LifestyleMsScoped();
    }

    /// <summary>The Windsor container behind the service collection (as modules register into it).</summary>
    public static Castle.Windsor.IWindsorContainer GetContainer(Microsoft.Extensions.DependencyInjection.IServiceCollection services)
    {
        return ServiceLookupHelper.GetSingletonInstanceOrNull<Castle.Windsor.IWindsorContainer>(services);
    }
}
