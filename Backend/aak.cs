using System;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;

/// <summary>
/// Service lookups: the instance registered in a service collection, and a service from a scope.
/// </summary>
internal static class ServiceLookupHelper
{
	/// <summary>The instance registered for <typeparamref name="T"/> in <paramref name="services"/> (as the host puts the container there), or default.</summary>
	public static T GetSingletonInstanceOrNull<T>(IServiceCollection services)
	{
		ServiceDescriptor descriptor = services.LastOrDefault(d => d.ServiceType == typeof(T));
		return descriptor == null ? default(T) : (T)descriptor.ImplementationInstance;
	}

	/// <summary>The required service <typeparamref name="T"/> of <paramref name="scope"/>.</summary>
	public static T GetRequiredService<T>(IServiceScope scope)
	{
		return scope.ServiceProvider.GetRequiredService<T>();
	}
}
