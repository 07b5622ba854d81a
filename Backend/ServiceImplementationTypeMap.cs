/*
 * Maps service types to their registered implementation types in a concurrent dictionary, so
 * registration and lookup can run from several threads.
 */
using System;
using System.Collections.Concurrent;

class ServiceImplementationTypeMap
{
    readonly ConcurrentDictionary<Type, Type> _implementationTypes = new ConcurrentDictionary<Type, Type>();

    public void Register<TService, TImplementation>() where TService : class where TImplementation : class, TService
    {
        // Registering the same service again overwrites the earlier implementation.
        _implementationTypes[typeof(TService)] = typeof(TImplementation);
    }

    public Type GetImplementationType(Type serviceType)
    {
        Type resolved;
        // Only interfaces are looked up: an unregistered interface gives null, and any other type
        // resolves to itself.
        if (serviceType.IsInterface)
            return _implementationTypes.TryGetValue(serviceType, out resolved) ? resolved : null;
        return serviceType;
    }
}
