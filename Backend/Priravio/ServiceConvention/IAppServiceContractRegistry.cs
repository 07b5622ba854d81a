namespace Priravio.ServiceConvention;

/// <summary>
/// The contracts (interfaces) of app services and their classes, for the remote proxies of the contracts.
/// </summary>
internal interface IAppServiceContractRegistry
{
    void AddContract<TContract, TImplementation>()
        where TContract : class
        where TImplementation : class, TContract;
}
