/*
 * Resolves framework services from the context's service provider. GetEnvironmentOrNull is the
 * only one that tolerates a missing registration; each other method uses GetRequiredService, which
 * throws if the service is not registered.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

internal static class ApplicationContextExtensions
{
	public static IApplicationBuilder GetApplicationBuilder(this ApplicationInitializationContext context)
	{
		// The builder is not registered directly but inside an
		// ObjectAccessor<IApplicationBuilder>. GetValue unwraps the registered accessor.
		return context.GetServiceProvider().GetRequiredService<ObjectAccessor<IApplicationBuilder>>().GetValue();
	}

	public static IWebHostEnvironment GetEnvironment(this ApplicationInitializationContext context)
	{
		return context.GetServiceProvider().GetRequiredService<IWebHostEnvironment>();
	}

	public static IWebHostEnvironment GetEnvironmentOrNull(this ApplicationInitializationContext context)
	{
		// GetService returns null when no IWebHostEnvironment is registered, where GetEnvironment
		// above would throw.
		return context.GetServiceProvider().GetService<IWebHostEnvironment>();
	}

	public static IConfiguration GetConfiguration(this ApplicationInitializationContext context)
	{
		return context.GetServiceProvider().GetRequiredService<IConfiguration>();
	}

	public static ILoggerFactory GetLoggerFactory(this ApplicationInitializationContext context)
	{
		return context.GetServiceProvider().GetRequiredService<ILoggerFactory>();
	}
}
