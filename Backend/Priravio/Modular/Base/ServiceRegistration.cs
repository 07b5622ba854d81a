using Microsoft.Extensions.DependencyInjection;

namespace Priravio.Modular.Base
{
	/// <summary>
	/// Registers a module's services (each a new instance per resolution; several implementations of one service are all
	/// kept, e.g. the modules' data-access contributors).
	/// </summary>
	internal static class ServiceRegistration
	{
		public static ServiceDefinition For<TService>() => new(typeof(TService));

		public static void Register(IServiceCollection services, IEnumerable<ServiceDefinition> definitions)
		{
			foreach (var definition in definitions)
			{
				services.AddTransient(definition.ServiceType, definition.Build().ImplementationType);
			}
		}
	}
}
