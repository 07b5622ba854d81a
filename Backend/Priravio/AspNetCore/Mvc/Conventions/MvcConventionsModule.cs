using Priravio.Extension.Service;
using Priravio.Modularity;
using Priravio.Utilities;

namespace Priravio.AspNetCore.Mvc.Conventions;

/// <summary>
/// The module of the MVC conventions: app services as HTTP endpoints, their registries, results and errors of API
/// requests, and the remote proxies (<see cref="ConventionServiceCollectionExtension.AddMvcConventions"/>).
/// </summary>
[DependsOn(typeof(AspNetCoreModule))]
internal class MvcConventionsModule : PriravioModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        context.Services.AddMvcConventions();
    }
}
