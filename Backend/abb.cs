using System;

/// <summary>
/// The context of a request: the service provider of its scope.
/// </summary>
internal interface IServiceScopeContext
{
	IServiceProvider GetServiceProvider();
}
