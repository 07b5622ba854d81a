using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

internal static class ApplicationContextExtensions
{
	public static IApplicationBuilder GetApplicationBuilder(this ApplicationInitializationContext context)
	{
		return context.eval_vo().GetRequiredService<ObjectAccessor<IApplicationBuilder>>().eval_ga();
	}

	public static IWebHostEnvironment GetEnvironment(this ApplicationInitializationContext context)
	{
		return context.eval_vo().GetRequiredService<IWebHostEnvironment>();
	}

	public static IWebHostEnvironment GetEnvironmentOrNull(this ApplicationInitializationContext context)
	{
		return context.eval_vo().GetService<IWebHostEnvironment>();
	}

	public static IConfiguration GetConfiguration(this ApplicationInitializationContext context)
	{
		return context.eval_vo().GetRequiredService<IConfiguration>();
	}

	public static ILoggerFactory GetLoggerFactory(this ApplicationInitializationContext context)
	{
		return context.eval_vo().GetRequiredService<ILoggerFactory>();
	}
}
