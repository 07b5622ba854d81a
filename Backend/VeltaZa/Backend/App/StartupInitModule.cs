using Castle.MicroKernel.Registration;
using Castle.Windsor;
using Microsoft.Extensions.DependencyInjection;
using Priravio.Core;
using Priravio.Modularity;
using VeltaZa.Backend.Startup;
using VeltaZa.Backend.Startup.Abstractions;
using VeltaZa.Backend.Startup.Runtime;
using VeltaZa.Backend.App.Modules.SelfTest.Runtime;
using VeltaZa.Backend.Services;

namespace VeltaZa.Backend.App;

/// <summary>
/// The start's initialization: the startup status, performance mode, shutdown and runtime statistics behind api/startup,
/// api/Startup and api/runtime; what the startup initialization resolves: the module folders (ModulePaths, registered by 041's
/// BackendServicesModule, on which it depends), the wait for the data store's boot (BootCompletionAwaiter), the extensions and the background tasks;
/// the object container StartupModule keeps; the self-test suites StartupModule's runner runs and its target factory.
/// </summary>
[DependsOn(typeof(ExtensionActivatorModule), typeof(VeltaZa.CoApp.BackgroundTask.BackgroundTaskAppServiceModule), typeof(BackendServicesModule))]
internal class StartupInitModule : PriravioModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        base.ConfigureServices(context);
        var container = ServiceLookupHelper.GetSingletonInstanceOrNull<IWindsorContainer>(context.Services);
        container.Register(
            Component.For<IShutdownHandler>().ImplementedBy<ShutdownHandler>().LifestyleSingleton(),
            Component.For<IRuntimeStatisticsProvider>().ImplementedBy<RuntimeStatisticsProvider>().LifestyleSingleton(),
            Component.For<IStartupService>().ImplementedBy<StartupService>().LifestyleSingleton(),
            Component.For<BootCompletionAwaiter>().LifestyleSingleton(),
            Component.For<IObjectContainer>().ImplementedBy<ObjectContainer>().LifestyleSingleton(),
            Component.For<SelfTestTargetFactory>().LifestyleSingleton());
        // the self-test suites (each scenario runs in a scope whose remote proxy context the runner sets)
        context.Services.AddTransient<ISelfTestScenarioSuite, SourceSearchSelfTestSuite>();
        context.Services.AddTransient<ISelfTestScenarioSuite, VeltaZa.Backend.App.SelfTests.FaceRecognitionSelfTestSuite>();
        context.Services.AddTransient<ISelfTestScenarioSuite, AICube.Services.Workflow.Ai.WorkflowAiCatalog>();
        AppOptions.Instance = new AppOptions(container);
        // the parts are compiled with nullable annotations on; a request's fields are not required for that alone (as in the decompiled program)
        context.Services.Configure<Microsoft.AspNetCore.Mvc.MvcOptions>(options => options.SuppressImplicitRequiredAttributeForNonNullableReferenceTypes = true);
    }
}
