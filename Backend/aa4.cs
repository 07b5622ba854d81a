using System;

/// <summary>
/// Tells the service types a component is registered as.
/// </summary>
internal interface IServiceTypesProvider
{
	Type[] GetExposedServiceTypes(Type implementationType);
}
