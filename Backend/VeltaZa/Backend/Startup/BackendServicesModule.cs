/*
 * Registers the backend's services in a Windsor container, which is obtained from the module's
 * service collection after the base configuration has run. The attribute declares a dependency on
 * gh_eval_a6y. Initialization runs the base step first, then asks the context for its service
 * provider. All components are registered as singletons.
 */
using Castle.MicroKernel.Registration;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using Priravio.Text;
using System;
using Priravio.Modularity;
using Priravio.Startup.Init;
using VeltaZa.Common;

namespace VeltaZa.Backend.Startup
{
    [DependsOnAttribute(new Type[] { typeof(gh_eval_a6y) })]
    class BackendServicesModule : PriravioModule
    {
        // The configuration and environment arguments are accepted but not used.
        public BackendServicesModule(IConfiguration configuration, IHostEnvironment environment)
        {
        }

        public override void ConfigureModuleServices(ServiceConfigurationContext context)
        {
            base.ConfigureModuleServices(context);
            // With Forward, one singleton serves several service types. StartupCheckRunner is
            // resolved as itself, as IStartupMessageSink and as IPostInit, and gh_eval_bq is also
            // resolved as gh_eval_bg.
            WindsorRegistrationDefaults.GetContainer(context.GetServiceCollection()).Register(new IRegistration[] {
                    BackendServicesModule.ComponentFor<gh_eval_bq>()
                    .Forward<Priravio.Startup.gh_eval_bg>().LifestyleSingleton(), ComponentFor<HumanReadableTextResolver>()
                    .LifestyleSingleton(), ComponentFor<ModulePaths>().LifestyleSingleton(),
                    ComponentFor<gh_eval_adi>().LifestyleSingleton(), ComponentFor<StartupCheckRunner>()
                    .Forward<IStartupMessageSink>().Forward<IPostInit>()
                    .LifestyleSingleton() });
        }

        public override void InitializeModule(ApplicationInitializationContext context)
        {
            base.InitializeModule(context);
            // The returned provider is discarded.
            context.GetServiceProvider();
        }

        // Wraps Component.For so that the registrations above can be written as a shorter call.
        public static ComponentRegistration<TService> ComponentFor<TService>() where TService : class
        {
            return Component.For<TService>();
        }
    }
}
