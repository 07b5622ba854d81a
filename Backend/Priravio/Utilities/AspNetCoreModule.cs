/*
 * Adds ASP.NET Core support to the module system: during service configuration it registers the
 * HTTP context accessor and an IApplicationBuilder object accessor on the context's service
 * collection.
 */
using Priravio.Globalization;

using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;

using Priravio.Modularity;

namespace Priravio.Utilities
{
	internal class AspNetCoreModule : PriravioModule
	{
		public override void ConfigureModuleServices (ServiceConfigurationContext A_0)
		{
			RegisterServices(A_0.GetServiceCollection());
			ObjectAccessorRegistration.AddObjectAccessor<IApplicationBuilder>(A_0.GetServiceCollection());
		}

		static void RegisterServices (IServiceCollection services)
		{
			HttpServiceCollectionExtensions.AddHttpContextAccessor(services);
		}
	}
}
