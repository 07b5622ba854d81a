/*
 * Bundles what an extension receives while configuring: the host collection, its own collection,
 * its directory, and an item bag shared across extensions.
 */
using System.Collections.Generic;
using Microsoft.Extensions.DependencyInjection;

namespace Priravio.Extensions;

public class ExtensionServiceConfigurationContext
{
	public string ExtensionDirectory { get; }

	public IServiceCollection AllServices { get; }

	public IServiceCollection Services { get; }

	public IDictionary<object, object> Items { get; }

	public object this[object key]
	{
		get
		{
			// A missing key yields null instead of throwing, and the setter adds or overwrites.
			Items.TryGetValue(key, out var value);
			return value;
		}
		set
		{
			Items[key] = value;
		}
	}

	public ExtensionServiceConfigurationContext(IServiceCollection allServices, IServiceCollection services, IDictionary<object, object> items, string extensionDirectory)
	{
		AllServices = allServices;
		Services = services;
		Items = items;
		ExtensionDirectory = extensionDirectory;
	}
}
