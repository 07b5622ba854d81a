using System;

/// <summary>
/// Gives access to the service provider the object was built with.
/// </summary>
internal interface IServiceProviderAccessor {
   IServiceProvider GetServiceProvider();
}
