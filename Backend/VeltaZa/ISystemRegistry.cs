using Priravio.ServiceConvention.Infrastructure;

namespace VeltaZa;

/// <summary>
/// The program's registry of HTTP endpoints: an app service is described as an endpoint with its operations (each a call
/// of one of its methods, named, with the names its parameters are bound by) and registered with the service convention.
/// </summary>
internal interface ISystemRegistry
{
    ServiceConventionDescriptor<TService> Endpoint<TService>(string name) where TService : class;

    void Register<TService>(ServiceConventionDescriptor<TService> endpoint) where TService : class;
}
