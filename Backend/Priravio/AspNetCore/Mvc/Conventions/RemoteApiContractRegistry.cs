using Priravio.ServiceConvention;

namespace Priravio.AspNetCore.Mvc.Conventions;

/// <summary>
/// The app-service contracts (interfaces) and the classes that implement them: a proxy of a contract calls the routes
/// of its class.
/// </summary>
internal class RemoteApiContractRegistry : IAppServiceContractRegistry
{
    private readonly ServiceImplementationTypeMap implementationTypes = new();

    public void AddContract<TContract, TImplementation>()
        where TContract : class
        where TImplementation : class, TContract
    {
        implementationTypes.Register<TContract, TImplementation>();
    }

    /// <summary>The class of a contract interface, or the type itself when it is a class; null for an unknown contract.</summary>
    public Type? FindImplementationType(Type contractType) => implementationTypes.GetImplementationType(contractType);
}
