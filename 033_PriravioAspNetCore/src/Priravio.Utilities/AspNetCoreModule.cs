using Priravio.Globalization;

using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;

using Priravio.Modularity;

namespace Priravio.Utilities
{
	internal class AspNetCoreModule : PriravioModule
	{
		public override void eval_nz (ServiceConfigurationContext A_0)
		{
			RegisterServices(A_0.eval_e());
			ObjectAccessorRegistration.eval_c<IApplicationBuilder>(A_0.eval_e());
		}

		static void RegisterServices (IServiceCollection services)
		{
			HttpServiceCollectionExtensions.AddHttpContextAccessor(services);
		}
	}
}
