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
        public BackendServicesModule(IConfiguration configuration, IHostEnvironment environment)
        {
        }

        public override void eval_nz(ServiceConfigurationContext context)
        {
            base.eval_nz(context);
            WindsorRegistrationDefaults.GetContainer(context.eval_e()).Register(new IRegistration[] {
                    BackendServicesModule.ComponentFor<gh_eval_bq>()
                    .Forward<Priravio.Startup.gh_eval_bg>().LifestyleSingleton(), ComponentFor<HumanReadableTextResolver>()
                    .LifestyleSingleton(), ComponentFor<ModulePaths>().LifestyleSingleton(),
                    ComponentFor<gh_eval_adi>().LifestyleSingleton(), ComponentFor<StartupCheckRunner>()
                    .Forward<IStartupMessageSink>().Forward<IPostInit>()
                    .LifestyleSingleton() });
        }

        public override void eval_b1(ApplicationInitializationContext context)
        {
            base.eval_b1(context);
            context.eval_vo();
        }

        public static ComponentRegistration<TService> ComponentFor<TService>() where TService : class
        {
            return Component.For<TService>();
        }
    }
}
