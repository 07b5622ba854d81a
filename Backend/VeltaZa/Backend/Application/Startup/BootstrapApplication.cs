/*
 * Builds the application's service registrations at startup. It places one Windsor container in
 * the service collection, then runs builder, proxy, service, MVC and module registration steps in
 * a fixed sequence, and finally adds the per-scope startup services. Completion exposes a task for
 * awaiting the startup tasks.
 */
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;

namespace VeltaZa.Backend.Application.Startup
{
    internal class BootstrapApplication
    {
        public static void Setup(
            IServiceCollection services,
            Microsoft.Extensions.Configuration.IConfiguration configuration,
            Microsoft.Extensions.Hosting.IHostEnvironment hostEnvironment
        )
        {
            // The container is registered as a singleton so later steps, such as a service
            // provider factory that looks for an existing container, reuse this instance instead
            // of creating another.
            var container = new Castle.Windsor.WindsorContainer();
            services.AddSingleton<Castle.Windsor.IWindsorContainer>(container);

            BootstrapApplicationStartup.ConfigureBuilders(services);
            var bindingOptions = BootstrapApplicationStartup.CreateBindingOptions();
            BootstrapApplicationProxy.RegisterAspectProxy(services, bindingOptions);

            StartupServiceRegistration.Registrar(services, configuration, hostEnvironment);

            // Registering the code-pages provider lets Encoding.GetEncoding resolve legacy
            // code-page encodings that .NET does not include by default.
            System.Text.Encoding.RegisterProvider(
                System.Text.CodePagesEncodingProvider.Instance
            );

            BootstrapApplicationMvc.AddMvcWithAssemblyParts<ApplicationMvcPart>(services);
            BootstrapApplicationMvc.AddMvcWithAssemblyParts(services);

            services.AddSingleton(new ExtensionActivator());

            BootstrapApplicationModule.RegisterModules<VeltaZa.Backend.App.StartupModule>(services, configuration, hostEnvironment, null);

            services.AddScoped<IStartupContext, StartupContext>();
            services.AddScoped<IStartupSession, StartupSession>();
            services.AddScoped<IStartupState, StartupState>();
            services.AddScoped<StartupScope, DefaultStartupScope>();
        }

        public static Task Completion => BootstrapApplicationTasks.Current.WhenCompleted();

        /// <summary>
        /// Empty subclass that gives the scoped StartupScope registration a concrete type.
        /// </summary>
        private class DefaultStartupScope : StartupScope
        {
        }
    }
}
