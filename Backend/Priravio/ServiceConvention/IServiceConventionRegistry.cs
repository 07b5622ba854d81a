using Priravio.ServiceConvention.Infrastructure;

namespace Priravio.ServiceConvention;

/// <summary>
/// The explicit list of app services for the service convention: each service's name and, per action, the action's
/// name and the names its parameters are bound by. These names hold whatever the methods are called in the build.
/// </summary>
internal interface IServiceConventionRegistry
{
    /// <summary>Starts the description of a service (a class, or a contract interface of one).</summary>
    ServiceConventionDescriptor<TService> Describe<TService>(string serviceName) where TService : class;

    void Add<TService>(ServiceConventionDescriptor<TService> descriptor) where TService : class;

    void Register<TService>(ServiceConventionDescriptor<TService> descriptor) where TService : class;
}
