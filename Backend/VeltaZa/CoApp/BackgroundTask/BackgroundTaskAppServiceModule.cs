using Castle.MicroKernel.Registration;
using Castle.Windsor;
using Priravio.AspNetCore.Mvc.Conventions;
using Priravio.AppService;
using Priravio.CoApp;
using Priravio.CoApp.BackgroundTask;
using Priravio.Event;
using Priravio.Modularity;

namespace VeltaZa.CoApp.BackgroundTask;

/// <summary>
/// The background-task app service's module: the task manager (the background-task runner TaskRunner) as
/// IBackgroundTaskManager, the event bus to the clients, the handler of the tasks' messages and the app service's
/// initializers, which run once the pipeline is built.
/// </summary>
internal class BackgroundTaskAppServiceModule : PriravioModule
{
    private IWindsorContainer? _container;

    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        base.ConfigureServices(context);
        var container = _container = ServiceLookupHelper.GetSingletonInstanceOrNull<IWindsorContainer>(context.Services);
        container.Register(
            Component.For<IBackgroundTaskManager>().UsingFactoryMethod(kernel => kernel.Resolve<TaskRunner>(), managedExternally: true).LifestyleSingleton(),
            Component.For<IEventBus>().ImplementedBy<EventBus>().LifestyleSingleton(),
            Component.For<BackgroundTaskExecuteItemHandler>().LifestyleSingleton(),
            Component.For<IApplicationInitializer>().ImplementedBy<BackgroundTaskAppServiceOperateHandler>().LifestyleSingleton());
    }

    public override void ConfigurePipeline(ApplicationInitializationContext context)
    {
        base.ConfigurePipeline(context);
        var app = context.GetApplicationBuilder();
        foreach (var initializer in _container!.ResolveAll<IApplicationInitializer>())
        {
            initializer.InitializeAsync(app).GetAwaiter().GetResult();
        }
    }
}
