/*
 * Registers the service-convention services with dependency injection and plugs controller
 * discovery into MVC. The IServiceCollection overload creates one facade, registers it as a
 * singleton and hands the same instance to the ServiceConvention added to MvcOptions, so both
 * share it. It returns the facade so callers can pass it to the IMvcBuilder overloads, which add
 * controller feature providers.
 */
using System;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Options;
using Priravio.AspNetCore.Mvc.Conventions;
using Priravio.AspNetCore.Mvc.Conventions.ApplicationModels;
using Priravio.AspNetCore.Mvc.Conventions.Handling;
using Priravio.AspNetCore.Mvc.Conventions.Http;

internal static class ServiceCollectionExtensions
{
    private static readonly bool UseInternalControllerProvider = true;

    public static ServiceConventionFacade AddControllers(this IServiceCollection services)
    {
        var facade = new ServiceConventionFacade();
        // AddSingleton rather than TryAdd, so calling this twice registers two facades and
        // resolving one yields the last registered.
        services.AddSingleton(facade);
        // TryAdd keeps any registration made earlier, so callers can supply their own
        // implementations before calling this.
        services.TryAddSingleton<ServiceConventionContext>();
        services.TryAddScoped<ServiceConventionExecutor, RemoteServiceConventionExecutor>();
        services.TryAddTransient<ILocalServiceConventionExecutor, LocalServiceConventionExecutor>();
        services.TryAddTransient<ResponseContextAccessor>();
        services.TryAddTransient<ResponseWrapper>();
        services.TryAddTransient(typeof(IResponseContent<>), typeof(ResponseContent<>));
        services.AddHttpClient();
        // The convention's options are created with default values here rather than read from
        // configuration.
        OptionsServiceCollectionExtensions.Configure<MvcOptions>(services, opt => opt.Conventions.Add(new ServiceConvention(
                Options.Create(new ServiceConventionOptions()),
                new RemoteServiceActionVisitor(Options.Create(new RemoteServiceActionVisitorOptions())),
                facade)));
        return facade;
    }

    public static IMvcBuilder AddControllers(this IMvcBuilder builder, ServiceConventionFacade? facade = null, Type[]? controllers = null) =>
        builder.AddControllers<ControllerBase>(facade, controllers);

    public static IMvcBuilder AddControllers<TController>(this IMvcBuilder builder, ServiceConventionFacade? facade = null, Type[]? controllers = null) where TController : ControllerBase =>
        builder.ConfigureApplicationPartManager(manager =>
        {
            // When this branch runs, the endpoints provider takes the facade and type list alone,
            // and the return skips the other providers.
            if (UseInternalControllerProvider)
            {
                manager.FeatureProviders.Add(new EndpointsControllerFeatureProvider<TController>(facade, controllers));
                return;
            }

            manager.FeatureProviders.Add(new ServiceConventionControllerFeatureProvider(facade));

            // A null or empty list adds no extra provider.
            if (controllers is not null && controllers.Length > 0)
                manager.FeatureProviders.Add(new TypeListControllerFeatureProvider(controllers));
        });
}
