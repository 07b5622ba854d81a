using System.Collections.Concurrent;
using System.Reflection;
using Priravio.ServiceConvention;
using Priravio.ServiceConvention.Infrastructure;

namespace Priravio.AspNetCore.Mvc.Conventions;

/// <summary>
/// What the service convention knows of the app services: which classes they are (every non-abstract class of the
/// program that implements the app-service marker <c>IRemoteService</c>, and the classes described to it), the explicit
/// descriptions (<see cref="IServiceConventionRegistry"/>) and the contracts (<see cref="RemoteApiContractRegistry"/>).
/// It is the controller feature's type source: each app service becomes a controller.
/// </summary>
internal class ServiceConventionFacade : ITypeFinder, IServiceConventionRegistry
{
    private readonly ConcurrentDictionary<Type, ServiceConventionDescriptor> descriptions = new();

    public RemoteApiContractRegistry Contracts { get; } = new();

    public ICollection<Type> FindTypes()
    {
        var types = typeof(IRemoteService).Assembly.GetTypes()
            .Where(type => !type.ContainsGenericParameters && ControllerTypeHelper.IsServiceType(type.GetTypeInfo()))
            .ToList();
        foreach (var described in descriptions.Keys.Select(FindImplementationType))
        {
            if (described != null && !types.Contains(described))
            {
                types.Add(described);
            }
        }

        return types;
    }

    public ServiceConventionDescriptor<TService> Describe<TService>(string serviceName) where TService : class
        => new(serviceName);

    public void Add<TService>(ServiceConventionDescriptor<TService> descriptor) where TService : class
        => descriptions[typeof(TService)] = descriptor;

    public void Register<TService>(ServiceConventionDescriptor<TService> descriptor) where TService : class
        => Add(descriptor);

    /// <summary>The description of the app service <paramref name="serviceType"/>: of the class itself or of a contract it implements.</summary>
    public ServiceConventionDescriptor? FindDescription(Type serviceType)
    {
        if (descriptions.TryGetValue(serviceType, out var description))
        {
            return description;
        }

        return serviceType.GetInterfaces()
            .Select(contract => descriptions.TryGetValue(contract, out var found) ? found : null)
            .FirstOrDefault(found => found != null);
    }

    /// <summary>
    /// The listed action of <paramref name="method"/> of the app service <paramref name="serviceType"/> in
    /// <paramref name="description"/>, a contract's method taken as the class's method implementing it.
    /// </summary>
    public static ServiceActionDescriptor? FindAction(ServiceConventionDescriptor description, Type serviceType, MethodInfo method)
    {
        if (!description.ServiceType.IsInterface)
        {
            return description.FindAction(method);
        }

        var map = serviceType.GetInterfaceMap(description.ServiceType);
        var index = Array.IndexOf(map.TargetMethods, method);
        return index < 0 ? null : description.FindAction(map.InterfaceMethods[index]);
    }

    /// <summary>
    /// The class of a described type: the type itself, the class registered for a contract, or else the one app service
    /// that implements the contract.
    /// </summary>
    private Type? FindImplementationType(Type describedType)
    {
        var type = Contracts.FindImplementationType(describedType);
        if (type != null || !describedType.IsInterface)
        {
            return type;
        }

        var implementations = typeof(IRemoteService).Assembly.GetTypes()
            .Where(candidate => ControllerTypeHelper.IsServiceType(candidate.GetTypeInfo()) && describedType.IsAssignableFrom(candidate))
            .Take(2)
            .ToArray();
        return implementations.Length == 1 ? implementations[0] : null;
    }
}
