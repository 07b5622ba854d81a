using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

internal static class ApplicationContextExtensions
{
	public static IApplicationBuilder GetApplicationBuilder(this gh_eval_bmw context)
	{
		return context.eval_vo().GetRequiredService<gh_eval_aal<IApplicationBuilder>>().eval_ga();
	}

	public static IWebHostEnvironment GetEnvironment(this gh_eval_bmw context)
	{
		return context.eval_vo().GetRequiredService<IWebHostEnvironment>();
	}

	public static IWebHostEnvironment GetEnvironmentOrNull(this gh_eval_bmw context)
	{
		return context.eval_vo().GetService<IWebHostEnvironment>();
	}

	public static IConfiguration GetConfiguration(this gh_eval_bmw context)
	{
		return context.eval_vo().GetRequiredService<IConfiguration>();
	}

	public static ILoggerFactory GetLoggerFactory(this gh_eval_bmw context)
	{
		return context.eval_vo().GetRequiredService<ILoggerFactory>();
	}
}
