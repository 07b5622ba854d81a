using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Mvc.ApplicationParts;
using Microsoft.Extensions.DependencyInjection;
using Priravio.Startup;
using VeltaZa.Backend.Application.Startup;

namespace Priravio.Startup.Init
{
	/// <summary>
	/// Joins the module assemblies loaded at the start (the profile's UserExtensions) to the HTTP application, and
	/// initializes the program's modules before the routes.
	/// </summary>
	internal static class InitModuleAssemblyActions {
		public static void PreProcessServices(IServiceCollection services) {
			services.AddMvcCore().ConfigureApplicationPartManager(manager => {
				foreach (var assembly in AssemblyAutoLoader.LoadedAssemblies) {
					if (manager.ApplicationParts.OfType<AssemblyPart>().All(part => part.Assembly != assembly))
						manager.ApplicationParts.Add(new AssemblyPart(assembly));
				}
			});
		}

		public static void PreRouteHttpConfigure(IApplicationBuilder app) {
			foreach (var assembly in AssemblyAutoLoader.LoadedAssemblies) {
				var staticFiles = Path.Combine(Path.GetDirectoryName(assembly.Location)!, "wwwroot");
				if (Directory.Exists(staticFiles))
					app.UseStaticFiles(new StaticFileOptions { FileProvider = new Microsoft.Extensions.FileProviders.PhysicalFileProvider(staticFiles) });
			}

			app.ApplicationServices.GetService<AppStartup>()?.Initialize(app.ApplicationServices);
		}
	}
}
