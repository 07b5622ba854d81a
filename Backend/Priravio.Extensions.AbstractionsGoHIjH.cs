/*
 * Loads extension types into the host service collection in two passes. The first pass registers
 * an environment singleton for each extension, and registers each extension type in a separate
 * bootstrap collection. That bootstrap collection also holds the host's existing singleton
 * instances. The bootstrap collection is built once, so extension constructors can receive those
 * instances. The second pass resolves each extension and registers the instance in the host. It
 * then lets the extension fill its own collection, and merges that collection into the host.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Logging;
using Priravio.Extensions;

internal class ExtensionLoader
{
	private List<ExtensionDescriptor> _extensions;

	public ExtensionLoader()
		: this(new List<ExtensionDescriptor>())
	{
	}

	public ExtensionLoader(List<ExtensionDescriptor> extensions)
	{
		_extensions = extensions;
	}

	public List<ExtensionDescriptor> Extensions
	{
		get
		{
			return _extensions;
		}
		internal set
		{
			_extensions = value;
		}
	}

	public void Initialize(IServiceCollection services, ILogger logger)
	{
		Dictionary<object, object> dictionary = new Dictionary<object, object>();
		ServiceCollection serviceCollection = new ServiceCollection();
		// Only singletons that already have an instance are copied, so the bootstrap provider
		// never builds other host services.
		serviceCollection.Add(services.Where((ServiceDescriptor descriptor) => descriptor != null && descriptor.Lifetime == ServiceLifetime.Singleton && descriptor.ImplementationInstance != null));
		List<ExtensionDescriptor> list = Extensions;
		// A null or empty list returns before anything is registered.
		if (list == null || list.Count <= 0)
		{
			logger.LogInformation("[Extensions] -> Init -> No extensions...");
			return;
		}
		logger.LogInformation("[Extensions] -> Init -> initialize...");
		for (int i = 0; i < list.Count; i++)
		{
			ExtensionDescriptor descriptor = list[i];
			Type type = typeof(IExtensionEnvironment<>).MakeGenericType(descriptor.GetExtensionType());
			Type type2 = typeof(ExtensionEnvironment<>).MakeGenericType(descriptor.GetExtensionType());
			IExtensionEnvironment instance = (IExtensionEnvironment)Activator.CreateInstance(type2, descriptor.GetDirectory());
			// The environment goes into both collections, so extension constructors and later host
			// services see the same instance.
			services.AddSingleton(type, instance);
			serviceCollection.AddSingleton(type, instance);
			serviceCollection.Add(ServiceDescriptor.Singleton(descriptor.GetExtensionType(), descriptor.GetExtensionType()));
		}
		// This must come after the first loop, because types registered after the build would not
		// be resolvable.
		ServiceProvider serviceProvider = serviceCollection.BuildServiceProvider();
		services.AddSingleton<IDisposable>(serviceProvider);
		for (int j = 0; j < list.Count; j++)
		{
			ExtensionDescriptor descriptor2 = list[j];
			ServiceCollection serviceCollection2 = new ServiceCollection();
			// The same dictionary is passed to every context, so items set by one extension are
			// visible to later ones in list order.
			ExtensionServiceConfigurationContext context = new ExtensionServiceConfigurationContext(services, serviceCollection2, dictionary, descriptor2.GetDirectory());
			IExtension extension = (IExtension)serviceProvider.GetRequiredService(descriptor2.GetExtensionType());
			services.AddSingleton(descriptor2.GetExtensionType(), extension);
			// The extension's registrations are collected separately so they can be counted and
			// logged before being merged into the host.
			extension.ConfigureServices(context);
			logger.LogInformation("[Extensions] Init {ExtName}, found {ServiceCount} services\r\n\t{ServiceNames}", descriptor2.GetExtensionType().FullName, serviceCollection2.Count, serviceCollection2.Select((ServiceDescriptor serviceDescriptor) => serviceDescriptor.ServiceType.FullName));
			if (serviceCollection2 != null && serviceCollection2.Count > 0)
			{
				CollectionHelper.AddRange(services, serviceCollection2);
			}
		}
	}
}
internal class ExtensionTypeHelper
{
	public static bool IsExtensionType(Type type)
	{
		TypeInfo typeInfo = type.GetTypeInfo();
		// For example, a concrete non-generic class implementing IExtension passes, while an
		// abstract or generic one fails.
		return typeof(IExtension).GetTypeInfo().IsAssignableFrom(type) && typeInfo.IsClass && !typeInfo.IsAbstract && !typeInfo.IsGenericType;
	}

	internal static void EnsureExtensionType(Type type)
	{
		if (!IsExtensionType(type))
		{
			throw new ArgumentException("Given type is not an ABP module: " + type.AssemblyQualifiedName);
		}
	}
}
