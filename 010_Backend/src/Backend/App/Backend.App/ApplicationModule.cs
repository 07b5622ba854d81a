using Castle.MicroKernel.Registration;
using Castle.Windsor;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Priravio.AspNetCore.Mvc.Conventions;
using Priravio.Data.NHibernate;
using Priravio.Modularity;
using Priravio.Module.Settings.NHibernate;
using Priravio.Redux;
using Priravio.Utilities;
using VeltaZa.Backend.App.Modules.SelfTest;
using VeltaZa.Backend.Application.Startup;
using VeltaZa.Backend.Startup;
using VeltaZa.Backend.Startup.Abstractions;
using VeltaZa.Backend.Startup.Runtime;

namespace VeltaZa.Backend.App;

/// <summary>
/// The program's root module while 010's StartupModule (StartupPart1.cs) and the modules it depends on do not compile yet.
/// It registers the app's services that StartupModule registers and that no compiled module registers yet: the startup
/// status, performance mode, shutdown and runtime statistics behind api/startup, api/Startup and api/runtime; the data
/// access of the profile's database (NHibernate over the profile's db.config, which the boot writes; StartupModule has it
/// from NHibernateDataModule); and what the startup initialization resolves: the module folders (gh_eval_ane, as 041's
/// BackendServicesModule does) and the wait for the data store's boot (gh_eval_bde); the self-test runner, its hub
/// publisher and target factory. Its part of the pipeline maps StartupModule's endpoints that compile so far: the self-test
/// hub (/signalr/self-test), the clients' hub (/signalr) and the health checks (/healthz).
/// </summary>
[DependsOn(typeof(AutoMapperModule), typeof(MvcConventionsModule), typeof(ExtensionActivatorModule), typeof(VeltaZa.AI.ImageRecognition.ImageRecognitionModule), typeof(FaceRecognitionStartupModule), typeof(ReduxModule), typeof(VeltaZa.Backend.FileSystem.FileSystemServicesModule), typeof(VeltaZa.Backend.FileSystem.FileSystemApiModule), typeof(SettingsNHibernateModule), typeof(VeltaZa.AI.Semantic.SemanticTextSearchModule), typeof(VeltaZa.Backend.AI.Indexing.SemanticIndexingModule), typeof(VeltaZa.CoApp.BackgroundTask.BackgroundTaskAppServiceModule), typeof(VeltaZa.Backend.AppService.AppServiceModule), typeof(VeltaZa.Backend.FileSystem.FileSystemIndexModule), typeof(BackendServicesModule))]
internal class ApplicationModule : PriravioModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        base.ConfigureServices(context);
        var container = gh_eval_aak.eval_a<IWindsorContainer>(context.Services);
        container.Register(
            // the queued PaddleOCR engine the test controller (api/test) releases; the startup hands it the resource folder
            Component.For<IPaddleOcrEngine>().Forward<gh_eval_bgt<gh_eval_anb>>().ImplementedBy<VeltaZa.Backend.OCR.QueuedPaddleOcrEngine>().LifestyleSingleton(),
            Component.For<VeltaZa.Backend.OCR.StorageManager>().LifestyleSingleton(),
            Component.For<IShutdownHandler>().ImplementedBy<ShutdownHandler>().LifestyleSingleton(),
            Component.For<IRuntimeStatisticsProvider>().ImplementedBy<RuntimeStatisticsProvider>().LifestyleSingleton(),
            Component.For<IStartupService>().ImplementedBy<StartupService>().LifestyleSingleton(),
            Component.For<gh_eval_bde>().LifestyleSingleton(),
            Component.For<SelfTestRunner>().LifestyleSingleton(),
            Component.For<gh_eval_aop>().LifestyleSingleton(),
            Component.For<gh_eval_aoh>().LifestyleSingleton());
        // the self-test suites (each scenario runs in a scope whose remote proxy context the runner sets)
        context.Services.AddTransient<gh_eval_aod, gh_eval_ao6>();
        context.Services.AddTransient<gh_eval_aod, VeltaZa.Backend.App.SelfTests.FaceRecognitionSelfTestSuite>();
        context.Services.AddTransient<gh_eval_aod, AICube.Services.Workflow.Ai.WorkflowAiCatalog>();
        AppOptions.Instance = new AppOptions(container);
        // the parts are compiled with nullable annotations on; a request's fields are not required for that alone (as in the decompiled program)
        context.Services.Configure<Microsoft.AspNetCore.Mvc.MvcOptions>(options => options.SuppressImplicitRequiredAttributeForNonNullableReferenceTypes = true);

        var profileDirectory = EnvironmentInfo.GetProfileDirectory(context.Configuration);
        context.Services.AddNHibernate(Path.Combine(profileDirectory.Path, "db.config"));

        // IHealthCheck (as StartupModule registers it)
        HealthCheckServiceCollectionExtensions.AddHealthChecks(context.Services);
    }

    public override void OnApplicationInitialization(ApplicationInitializationContext context)
    {
        base.OnApplicationInitialization(context);
        // the source/search self-test suite removes its sources through the FileSystemSource controller's contract
        context.ServiceProvider.GetRequiredService<Priravio.ServiceConvention.IAppServiceContractRegistry>()
            .AddContract<VeltaZa.Backend.FileSystem.Internals.gh_eval_a54, VeltaZa.Backend.FileSystem.Controllers.FileSystemSourceController>();
#if PENDING_PARTS
        // 010's explicit lists of app services and of contracts for the service convention: they name app services of the
        // file system, search and AI parts (TextSpanAppService, FileSystemSourceAppService, ExternalSearchAppService, ...),
        // and come in with them.
        AppServiceConventionRegistration.Register(context.ServiceProvider);
        AppServiceContractRegistration.Register(context.ServiceProvider.GetRequiredService<IAppServiceContractRegistry>());
#endif
    }

    public override void ConfigurePipeline(ApplicationInitializationContext context)
    {
        base.ConfigurePipeline(context);

        // StartupModule's endpoints that compile so far (the controllers are mapped after the modules, by the start chain).
        var applicationContext = context.GetApplicationBuilder();
        EndpointRoutingApplicationBuilderExtensions.UseEndpoints(applicationContext, endpoints =>
        {
            // the clients' hub: background-task and source notifications (HubMessenger)
            HubEndpointRouteBuilderExtensions.MapHub<gh_eval_a9>(endpoints, "/signalr");
            HubEndpointRouteBuilderExtensions.MapHub<SelfTestHub>(endpoints, "/signalr/self-test");

            HealthCheckEndpointRouteBuilderExtensions.MapHealthChecks(endpoints, "/healthz");
        });
    }
}
