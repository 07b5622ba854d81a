/*
 * Registers globalization services: a singleton CultureManager, a scoped LocalizerFactory, and an
 * open-generic ILocalize<> mapped to Localize<T>, which is built through that factory.
 */
using System;
using System.IO;
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Priravio.Globalization;

internal static class LocalizerFactoryServiceExtension
{
	public static IServiceCollection AddGlobalization(this IServiceCollection services, string directory, Assembly assembly)
	{
		services.AddSingleton<CultureManager>(delegate(IServiceProvider provider)
		{
			CultureManager obj = new CultureManager(provider.GetRequiredService<ILogger<CultureManager>>());
			// Loading runs synchronously the first time CultureManager is resolved and blocks the
			// resolving thread; GetResult rethrows a loading failure directly to whoever resolved
			// the service.
			obj.LoadCoreCulturesAsync(new LocalizerFactoryExtension[]
			{
				new LocalizerFactoryExtension(assembly, new DirectoryInfo(directory))
			}).GetAwaiter().GetResult();
			return obj;
		});
		services.AddScoped<ILocalizerFactory, LocalizerFactory>();
		services.AddScoped(typeof(ILocalize<>), typeof(Localize<>));
		return services;
	}
}
