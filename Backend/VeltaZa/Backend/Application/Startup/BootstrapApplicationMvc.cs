using System.Linq;
using System.Reflection;
using Microsoft.AspNetCore.Mvc.ApplicationParts;
using Microsoft.Extensions.DependencyInjection;

namespace VeltaZa.Backend.Application.Startup
{
    /// <summary>
    /// MVC application parts: the assembly of a marker type, and the extension assemblies loaded from the profile's
    /// UserExtensions folder; an assembly already a part is not added twice.
    /// </summary>
    internal static class BootstrapApplicationMvc
    {
        public static void AddMvcWithAssemblyParts<TPart>(IServiceCollection services)
        {
            AddAssemblyParts(services, new[] { typeof(TPart).Assembly });
        }

        public static void AddMvcWithAssemblyParts(IServiceCollection services)
        {
            AddAssemblyParts(services, AssemblyAutoLoader.LoadedAssemblies);
        }

        private static void AddAssemblyParts(IServiceCollection services, IEnumerable<Assembly> assemblies)
        {
            services.AddMvcCore().ConfigureApplicationPartManager(manager =>
            {
                foreach (var assembly in assemblies)
                {
                    if (manager.ApplicationParts.OfType<AssemblyPart>().Any(part => part.Assembly == assembly))
                    {
                        continue;
                    }

                    manager.ApplicationParts.Add(new AssemblyPart(assembly));
                }
            });
        }
    }
}
