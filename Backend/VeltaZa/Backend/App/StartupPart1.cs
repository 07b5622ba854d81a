/*
 * Defines a module that declares its dependent modules and hooks into three configuration phases.
 * ConfigureServices adds health checks, registers code-page encodings and registers components
 * directly on the Windsor container behind the service collection. ConfigureModule hands the built
 * service provider to static resolvers and registries. ConfigurePipeline maps controllers, two
 * SignalR hubs and a health endpoint. Registrations for the NTFS journal, MFT streaming ingestion
 * and memory-mapped tree hosting are added only when the platform reports NTFS support.
 */
using Castle.MicroKernel.Registration;
using Castle.Windsor;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Priravio.Core;
using Priravio.ServiceConvention;
using VeltaZa.Backend.AI.Semantic.Tagging.Startup;
using VeltaZa.Backend.App.AutoMapper;
using VeltaZa.Backend.App.WindsorRegistration;
using Priravio.AspNetCore;
using Priravio.AspNetCore.Mvc.Conventions;
using Priravio.Ddd.AppService;
using Priravio.DependencyInjection.Castle;
using Priravio.Modularity;
using VeltaZa.Backend.AI.Semantic;
using VeltaZa.Backend.AI.TextClustering.Predictor.Startup;
using VeltaZa.Backend.Embedding;
using Microsoft.Extensions.Hosting;
using VeltaZa.Backend.App.SelfTesting;
using VeltaZa.Backend.App.AutoStartup;
using VeltaZa.Backend.AppService;
using VeltaZa.Backend.Application;
using VeltaZa.Backend.AppService.BackendEventBus;
using VeltaZa.Backend.AppService.DependencyInjection;
using VeltaZa.Backend.AppService.Fresh.AutoStartup;
using VeltaZa.Backend.AppService.Fresh.BackendEventBus;
using VeltaZa.Backend.AppService.StartupProgress.BackendEventBus;
using VeltaZa.Backend.Application.Fresh.NTFS.MemoryMapping;
using VeltaZa.Backend.Application.Fresh.NTFS.MemoryMapping.FileTree;
using VeltaZa.Backend.Application.Fresh.NTFS.StreamingMtfIngestion;
using VeltaZa.Backend.AppService.UI_Service;
using VeltaZa.Common.AspNetCore;

namespace VeltaZa.Backend.App;

/// <summary>
/// Each type listed here is a declared dependency of this module, and removing one drops it from
/// that declaration.
/// </summary>
[DependsOn(
    typeof(StartupInitModule),
    typeof(AutoMapperModule), 
    typeof(AppServiceModule), 
    typeof(FileSystemStartupModule), 
    typeof(FileSystemStartupPredictYoloStartupModule),
    typeof(SemanticStartupModule),
    typeof(TaggingStartupModule),
    typeof(TextClusteringStartupModule),
    typeof(EmbeddingModule),
    typeof(FaceRecognitionStartupModule),
    typeof(FileSearchSemanticStartupModule),
    typeof(NHibernateDataModule),
    typeof(MvcConventionsModule),
    typeof(ReduxModule))]
internal class StartupModule : PriravioModule
{
    public StartupModule(
        IConfiguration? configuration, 
        IHostEnvironment? environment)
    {
        // This call runs as soon as the module is constructed, which is before any of its
        // configuration methods can run.
        ERPath.NotificationPipeEnvironmentSetVariable(true);
    }

    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        // The base configuration runs first, so its work precedes every registration below.
        base.ConfigureServices(context);

        // IHealthCheck
        var services = context.Services;
        // These services back the /healthz endpoint mapped in ConfigurePipeline, because
        // MapHealthChecks needs the health check services to be registered.
        HealthCheckServiceCollectionExtensions.AddHealthChecks(services);
        
        // Without this provider, .NET offers only a few built-in encodings, and
        // Encoding.GetEncoding fails for legacy code pages such as Windows-1252.
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

        // The explicit cast throws InvalidCastException if the object container is an
        // IWindsorContainer other than WindsorContainer.
        var container = (WindsorContainer)services.GetObjectContainer<IWindsorContainer>();

        // All components are registered in one call. Forward makes a component resolvable under
        // the extra interfaces too. Six types share ITreeStructureService, so a single resolve of
        // that service returns the first registered implementation,
        // TreeVisibleConceptTreeStructureService, while a collection resolve returns all six in
        // this order.
        container.Register(
            WindsorRegistrationExtensions.RegisterForSenderReceiver(For<StartEventService>()),
            WindsorRegistrationExtensions.RegisterForSenderReceiver(For<StartGainService>()),
            ComponentFactory.For<IStartupInitializer, StartupInitializerService>().Forward<ITryDisposable>(),
            For<StartupProgressService>().Forward<IStartupTask>().Forward<IStopAware>().LifestyleSingleton(),
            For<StartupTaskRunner>().Forward<IAsyncInitService>().LifestyleSingleton(),
            WindsorRegistrationExtensions.RegisterForSenderReceiver(For<AppToolsService>()),
            For<IAppToolsCoreService>().ImplementedBy<AppToolsCoreService>().LifestyleSingleton(),
            WindsorRegistrationExtensions.RegisterForSenderReceiver(Component.For<AppToolsApiService>()),
            WindsorRegistrationExtensions.RegisterForSenderReceiver(Component.For<SpecificTreeService>().Forward<ISpecificTreeService>()),
            Component.For<TreeWarmupService>().Forward<IStartupTask>().LifestyleSingleton(),
            WindsorRegistrationExtensions.RegisterForSenderReceiver(For<TreeService>()),
            WindsorRegistrationExtensions.RegisterForSenderReceiver(For<TreeMemoryMappingService>()),
            WindsorRegistrationExtensions.RegisterForSenderReceiver(For<TreeProcessCountService>()),
            WindsorRegistrationExtensions.RegisterForSenderReceiver(For<TreeProcessEstimateElapsedService>()),
            WindsorRegistrationExtensions.RegisterForSenderReceiver(For<TreeProcessEstimateRemainingService>()),
            WindsorRegistrationExtensions.RegisterForSenderReceiver(For<SearchCountService>()),
            WindsorRegistrationExtensions.RegisterForSenderReceiver(Component.For<ITreeStructureService>().ImplementedBy<TreeVisibleConceptTreeStructureService>()),
            WindsorRegistrationExtensions.RegisterForSenderReceiver(Component.For<ITreeStructureService>().ImplementedBy<TreeFolderStructureService>()),
            WindsorRegistrationExtensions.RegisterForSenderReceiver(Component.For<ITreeStructureService>().ImplementedBy<TreeTagStructureService>()),
            WindsorRegistrationExtensions.RegisterForSenderReceiver(Component.For<ITreeStructureService>().ImplementedBy<TreeFaceStructureService>()),
            WindsorRegistrationExtensions.RegisterForSenderReceiver(Component.For<ITreeStructureService>().ImplementedBy<TreeTimelineStructureService>()),
            WindsorRegistrationExtensions.RegisterForSenderReceiver(Component.For<ITreeStructureService>().ImplementedBy<TreeLocationStructureService>()),
            WindsorRegistrationExtensions.RegisterForSenderReceiver(Component.For<SearchService>().Forward<ISearchService>()),
            For<SnapshotWarehouses>().LifestyleSingleton(),
            For<SnapshotCollector>().Forward<IStopAware>().LifestyleSingleton(),
            For<SelfTestRunner>().LifestyleSingleton(),
            For<SelfTestHubContext>().LifestyleSingleton(),
            For<SelfTestReporter>().LifestyleSingleton(),
            WindsorRegistrationExtensions.RegisterForSenderReceiver(For<StorageSelfTest>().Forward<ISelfTest>()),
            WindsorRegistrationExtensions.RegisterForSenderReceiver(For<NetworkSelfTest>().Forward<ISelfTest>()));

        // AppService
        if (PlatformHelper.IsNtfsSupported())
        {
            // These three types exist in the container only on NTFS-capable platforms, so code
            // that resolves them must be guarded by the same IsNtfsSupported check.
            container.Register(
                For<NtfsJournalService>(),
                For<MftStreamingIngestionService>(),
                For<TreeMemoryMappingHostService>());
        }
    }

    /// <summary>
    /// Runs with a built service provider and publishes it to static entry points used outside
    /// constructor injection.
    /// </summary>
    public override void ConfigureModule(ApplicationInitializationContext context)
    {
        base.ConfigureModule(context);

        var serviceProvider = context.ServiceProvider;

        // DependencyResolver is initialized first, ahead of the convention and contract
        // registrations that follow.
        DependencyResolver.Initialize(serviceProvider);
        VeltaZa.AppServiceConventionRegistration.Register(serviceProvider);
        // GetRequiredService throws InvalidOperationException when no IAppServiceContractRegistry
        // is registered, which stops module configuration at this point.
        VeltaZa.AppServiceContractRegistration.Register(ServiceProviderServiceExtensions.GetRequiredService<Priravio.ServiceConvention.IAppServiceContractRegistry>(serviceProvider));
        // The container resolved from the provider becomes the ObjectContainer singleton, so
        // static ObjectContainer access goes through that same instance.
        ObjectContainer.SetSingleton(ServiceProviderServiceExtensions.GetRequiredService<IObjectContainer>(serviceProvider));
    }

    public override void ConfigurePipeline(ApplicationInitializationContext context)
    {
        base.ConfigurePipeline(context);

        var applicationContext = context.GetApplicationBuilder();
        var appLifetime = ServiceProviderServiceExtensions.GetRequiredService<IHostApplicationLifetime>(context.ServiceProvider);
        // All endpoints are mapped inside a single UseEndpoints callback on the application
        // builder.
        EndpointRoutingApplicationBuilderExtensions.UseEndpoints(applicationContext, endpoints =>
        {
            ControllerEndpointRouteBuilderExtensions.MapControllers(endpoints);
            // Clients connect to the auto-startup hub at /signalr.
            HubEndpointRouteBuilderExtensions.MapHub<AutoStartupHub>(endpoints, "/signalr");
            // The self-test hub sits under /signalr, but each MapHub call registers its own exact
            // route, so the two hubs do not collide.
            HubEndpointRouteBuilderExtensions.MapHub<SelfTestHub>(endpoints, "/signalr/self-test");

            // This route exposes the health checks added in ConfigureServices.
            HealthCheckEndpointRouteBuilderExtensions.MapHealthChecks(endpoints, "/healthz");
        });
    }

    /// <summary>
    /// Shorthand for Component.For&lt;T&gt;() that keeps the registration list short; the class
    /// constraint matches the reference-type constraint on Windsor's Component.For.
    /// </summary>
    public static ComponentRegistration<T> For<T>()
        where T : class
        => Component.For<T>();
}
