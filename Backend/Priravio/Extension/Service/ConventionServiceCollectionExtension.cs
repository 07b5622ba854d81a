using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Priravio.AspNetCore.DependencyInjection;
using Priravio.AspNetCore.Mvc.Conventions;
using Priravio.AspNetCore.Mvc.Conventions.Internal.Proxies;
using Priravio.AspNetCore.Mvc.Conventions.Remote;
using Priravio.AspNetCore.WebHost;
using Priravio.ServiceConvention;

namespace Priravio.Extension.Service;

/// <summary>
/// Registers the MVC conventions once per service collection: the service convention of the app services
/// (<c>services.AddControllers()</c> of 030), its registries (<see cref="IServiceConventionRegistry"/>,
/// <see cref="IAppServiceContractRegistry"/>), the MVC options of API requests (pagination and file binders, the
/// stream formatter, the exception filter answering <c>ApiErrorObject</c>), the remote proxies of app-service
/// contracts, and the diagnostics of the convention's actions. Returns the convention's facade, the controller
/// feature's type source.
/// </summary>
internal static class ConventionServiceCollectionExtension
{
    public static ServiceConventionFacade AddMvcConventions(this IServiceCollection services)
    {
        var facade = services.GetSingletonInstanceOrNull<ServiceConventionFacade>();
        if (facade != null)
        {
            return facade;
        }

        facade = global::ServiceCollectionExtensions.AddControllers(services);
        services.AddSingleton<IServiceConventionRegistry>(facade);
        services.AddSingleton(facade.Contracts);
        services.AddSingleton<IAppServiceContractRegistry>(facade.Contracts);
        services.AddHttpContextAccessor();
        // MVC's options (044's Configure<T> of the global namespace would only collect the action).
        OptionsServiceCollectionExtensions.Configure<MvcOptions>(services, options =>
        {
            options.AddDefaultConventions();
            options.Filters.Add<ApiExceptionFilterAttribute>();
        });

        services.TryAddSingleton<IProxyActionMetadataResolver, ProxyActionMetadataResolver>();
        services.TryAddSingleton<RemoteApiMethodDescriptorCache>();
        services.TryAddScoped<RemoteApiProxyContextAccessor>();
        services.TryAddScoped<IRemoteApiProxyContextAccessor>(provider => provider.GetRequiredService<RemoteApiProxyContextAccessor>());
        services.TryAddTransient<ServiceProxyFactory>();
        services.TryAddTransient(typeof(ILazyServiceAccessor<>), typeof(LazyServiceProxy<>));
        services.TryAddTransient(typeof(ILazyService<>), typeof(LazyServiceProxy<>));

        services.TryAddSingleton<ConventionDescriptorDiagnosticBuilder>();
        services.TryAddSingleton<IConventionActionDiagnosticProvider, ConventionDescriptorDiagnosticService>();
        return facade;
    }
}
